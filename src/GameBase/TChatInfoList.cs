/*
 * Append-only list of chat entries read by index.
 */
using System.Collections.Generic;

namespace GameBase
{
    //聊天信息列表.
    public class TChatInfoList
    {
        /// <summary>
        /// Returns the new entry's position.
        /// </summary>
        public int add(TChatInfo info)
        {
            m_InfoList.Add(info);
            return m_InfoList.Count - 1;
        }

        public void clear()
        {
            m_InfoList.Clear();
        }

        public TChatInfo this[int index]
        {
            get
            {
                //发生错误.
                TChatInfo info = new TChatInfo();
                // An out-of-range index yields this reset entry rather than throwing, so callers
                // check count to tell it apart from a real one.
                info.reset();

                //正确情况.
                if (index >= 0 && index < count)
                {
                    info = m_InfoList[index];
                }

                return info;
            }
        }

        public List<TChatInfo> deepCopyInfos
        {
            get
            {
                // TChatInfo is a struct, so AddRange copies each value; changes made through the
                // returned list leave the stored entries untouched.
                var newInfos = new List<TChatInfo>();
                newInfos.AddRange(m_InfoList);
                return newInfos;
            }
        }

        public int count
        {
            get
            {
                return m_InfoList.Count;
            }
        }

        public List<TChatInfo> m_InfoList = new List<TChatInfo>();
    };
}
