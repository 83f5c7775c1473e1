/*
 * Resolves an AudioHyperlink to an AudioClip by turning the link into tags and asking the config
 * for items that carry all of them. The tag set is the last segment of the audio path, plus an
 * optional region tag and an optional gender tag. If a Selector is set, it chooses among the
 * matches; otherwise the first match is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornerio.Bamboo.Hyperlink.Types;
using UnityEngine;
using Components.HyperlinkOpeners;

namespace Components.ResourceDatabase
{
    public class AudioDatabase : MonoBehaviour, IAudioClipDatabase
    {
        [SerializeField]
        private AudioDatabaseClipsConfig config;

        /// <summary>
        /// Assigned in Awake, so the most recently awakened instance is the one exposed.
        /// </summary>
        public static AudioDatabase Instance { get; private set; }

        public Func<IEnumerable<AudioItem>, AudioItem> Selector;

        private void Awake()
        {
            Instance = this;
        }

        public AudioClip GetAudioClip(AudioHyperlink link)
        {
            // For example, audio "voice/greet", region "5" and a female gender give the tags
            // greet, Region_5 and Gender_Female. GetTags is a lazy iterator that the config
            // enumerates again for each item. A null link yields no tags, which every item
            // matches.
            var items = config.GetAudioClips(GetTags(link));
            if (Selector != null)
            {
                return Selector(items)?.audioClip;
            }
            return items.FirstOrDefault()?.audioClip;
        }

        private IEnumerable<string> GetTags(AudioHyperlink link)
        {
            if (link == null)
            {
                yield break;
            }
            var idx = link.audio.LastIndexOf('/');
            if (idx >= 0)
            {
                yield return link.audio.Substring(idx + 1);
            }
            else
            {
                yield return link.audio;
            }
            if (!string.IsNullOrEmpty(link.regionId))
            {
                yield return $"Region_{link.regionId}";
            }
            // Genders other than Male and Female add no tag, so they do not narrow the match.
            switch (link.gender)
            {
                case Nornerio.Bamboo.Prop.Data.Stored.StoredAvatarGenderType.Male:
                    yield return "Gender_Male";
                    break;
                case Nornerio.Bamboo.Prop.Data.Stored.StoredAvatarGenderType.Female:
                    yield return "Gender_Female";
                    break;
            }
        }
    }

}
