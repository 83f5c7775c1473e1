/*
 * Maps named body points of interest to bones in an avatar's model so other objects can be
 * parented to them. Load reads a JSON config from Resources. Each key names an Interest, and each
 * value is one keyword or an array of keywords. LoadPoiBones searches the model for each key, and
 * the indexer returns null for any point that is unconfigured or was not found.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Components.Avatar
{
    public class AvatarPoi
    {
        public enum Interest
        {
            Root = 0,
            Neck,
            Chest,
            IndexFingerTipL,
            IndexFingerTipR,
            Head,
            BodyRoot,
            IndexThumbFingerTipR,
            WaistSpine,
        }


        public Transform this[Interest key]
        {
            // An unconfigured key and a key whose search found nothing both return null.
            get => pois.TryGetValue(key, out var v) ? v : null;
        }

        private Dictionary<Interest, Transform> pois = new Dictionary<Interest, Transform>();
        /// <summary>
        /// Has no entries, so every lookup returns null and Attach returns false.
        /// </summary>
        public static AvatarPoi Empty = new AvatarPoi();

        /// <summary>
        /// Parents with worldPositionStays false, so obj's current local position, rotation and
        /// scale become offsets from the bone. When the point has no bone, obj is left untouched
        /// and the method returns false.
        /// </summary>
        public bool Attach(Interest poi, Transform obj)
        {
            var anchor = this[poi];
            if (anchor == null)
            {
                return false;
            }
            obj.SetParent(anchor, false);
            return true;
        }

        /// <summary>
        /// Searches breadth-first, so a shallower match wins over a deeper one and an earlier
        /// sibling wins over a later one. The start node itself is tested first.
        /// </summary>
        private Transform FindTarget(Transform node, IEnumerable<string> keywords)
        {
            keywords = keywords.Select(kw => kw.ToLower()).ToArray();
            Queue<Transform> queue = new Queue<Transform>();
            queue.Enqueue(node);
            while (queue.Count > 0)
            {
                var curt = queue.Dequeue();
                if (IsTarget(curt, keywords))
                {
                    return curt;
                }
                foreach (Transform next in curt)
                {
                    queue.Enqueue(next);
                }
            }

            return null;
        }

        /// <summary>
        /// Tests for a case-insensitive substring, so a transform named "Spine_Neck_01" matches the
        /// keyword "neck". Null or empty keywords are skipped, because an empty keyword would match
        /// every name.
        /// </summary>
        private bool IsTarget(Transform t, IEnumerable<string> keywords)
        {
            var curName = t.name.ToLower();

            foreach (var keyword in keywords)
            {
                if (!string.IsNullOrEmpty(keyword) && curName.Contains(keyword))
                {
                    return true;
                }
            }
            return false;
        }

        public static AvatarPoi Load(AvatarCharacter character, AvatarPlayer avatar)
        {
            var source = Resources.Load<TextAsset>($"Avatar/{character}/AvatarPoiConfig");
            var poi = new AvatarPoi();
            try
            {
                var jd = JsonMapper.ToObject(source.text);

                poi.LoadPoiBones(avatar, jd);

                return poi;
            }
            catch (JsonException e)
            {
                PrettyLog.Error("Failed to load avatar POIs: {0}", e);
                return new AvatarPoi();
            }
        }

        private void LoadPoiBones(AvatarPlayer avatar, JsonData configs)
        {
            // Handles each key on its own, so a bad value or an unknown key is logged and skipped
            // without stopping the rest.
            foreach (var key in configs.Keys)
            {
                var config = configs[key];
                string[] keywords;
                if (config.IsArray)
                {
                    keywords = new string[config.Count];
                    for (int i = 0; i < config.Count; i++)
                    {
                        if (config[i].IsString)
                        {
                            keywords[i] = config[i].ToString();
                        }
                    }
                }
                else if (config.IsString)
                {
                    keywords = new string[1];
                    keywords[0] = config.ToString();
                }
                else
                {
                    PrettyLog.Warn("Invalid avatar POI config: {0} -> {1}", key, config);
                    continue;
                }
                try
                {
                    // Parses the key ignoring case, so "neck" maps to Interest.Neck. An
                    // unrecognised key throws and ends in the catch below. A later key that
                    // resolves to the same point replaces the earlier bone.
                    var poi = (Interest)Enum.Parse(typeof(Interest), key, true);
                    pois[poi] = FindTarget(avatar.avatar.transform, keywords);
                }
                catch
                {
                    PrettyLog.Warn("Invalid POI key: {0}", key);
                }
            }
        }
    }
}
