/*
 * Lists, for each skin and category, which part ids that skin allows. Load reads the asset from
 * Resources and sets its object name to the avatar name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Components.Avatar
{
    [CreateAssetMenu(fileName = "AvatarSkinBinding")]
    public class AvatarSkinBinding : ScriptableObject
    {
        public List<Bind> binds = new List<Bind>();

        /// <summary>
        /// Returns the Allows of the first bind whose category matches and whose Skin equals skinId
        /// ignoring case. Null means there is no rule for that pair. A matching rule with no Allows
        /// returns an empty array, so callers can tell the two cases apart.
        /// </summary>
        public string[] GetBind(string skinId, AvatarCategory category)
        {
            foreach (var bind in binds)
            {
                if (bind.category == category && bind.Skin.Equals(skinId, StringComparison.OrdinalIgnoreCase))
                {
                    return bind.Allows ?? Array.Empty<string>();
                }
            }
            return null;
        }

        public static AvatarSkinBinding Load(string avatarName)
        {
            var binding = Resources.Load<AvatarSkinBinding>($"Avatar/{avatarName}/AvatarSkinBinding");
            binding.name = avatarName;
            return binding;
        }

        [Serializable]
        public class Bind
        {
            public string Skin;
            public AvatarCategory category;
            public string[] Allows;
        }
    }
}
