/*
 * Keeps player characters in insertion order and finds them by name with SysImport.strIsEqual. add
 * merges into an existing entry of the same name through assign, while forceAdd always appends.
 * Duplicates therefore arise only through forceAdd or direct use of the public m_List. Returned
 * indices are list positions, and they shift after deleteUserByName.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using GameBase;

using Object = UnityEngine.Object;

using Components;

namespace GameBase
{
    public class TCharacterList
    {
        public void clear()
        {
            m_List.Clear();
        }

        public TCharacterBase findByName(string userName)
        {
            int idx = indexOf(userName);
            if (idx != -1)
                return m_List[idx];
            return null;
        }

        /// <summary>
        /// Linear scan that returns the first match or -1; null entries are skipped.
        /// </summary>
        public int indexOf(string userName)
        {
            for (int i = 0; i < count; ++i)
            {
                TCharacterBase user = m_List[i];
                if (user != null && SysImport.strIsEqual(user.m_Name, userName))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of the updated or appended entry, or -1 for null. On a name match the
        /// existing object is kept and updated in place, so outside references to it see the new
        /// data.
        /// </summary>
        public int add(TCharacterBase userBase)
        {
            if (userBase != null)
            {
                //找到了相同名字的用户.
                int userIdx = indexOf(userBase.m_Name);
                if (userIdx != -1)
                {
                    this[userIdx].assign(userBase);
                    return userIdx;
                }

                return forceAdd(userBase);
            }

            return -1;
        }

        public int forceAdd(TCharacterBase userBase)
        {
            if (userBase != null)
            {
                m_List.Add(userBase);
                return m_List.Count - 1;
            }
            return -1;
        }

        /// <summary>
        /// Removes only the first entry with that name.
        /// </summary>
        public bool deleteUserByName(string userName)
        {
            int index = indexOf(userName);
            if (index != -1)
            {
                m_List.RemoveAt(index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Out-of-range indices return null instead of throwing.
        /// </summary>
        public TCharacterBase this[int index]
        {
            get
            {
                if (index >= 0 && index < count)
                    return m_List[index];
                else
                    return null;
            }
        }

        public int count
        {
            get
            {
                return m_List.Count;
            }
        }

        /// <summary>
        /// Builds a new list on every read by calling deepCopy on each entry; every entry must be
        /// non-null.
        /// </summary>
        public List<TCharacterBase> deepCopyCharacters
        {
            get
            {
                List<TCharacterBase> Characters = new List<TCharacterBase>();
                for (int i = 0; i < m_List.Count; i++)
                {
                    TCharacterBase userBase = m_List[i];
                    Characters.Add(userBase.deepCopy());
                }
                return Characters;
            }
        }

        public List<TCharacterBase> m_List = new List<TCharacterBase>();
    };
}
