/*
 * Stores tagged audio clips in a ScriptableObject asset and filters them by tag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Components.HyperlinkOpeners;

namespace Components.ResourceDatabase
{
    [CreateAssetMenu(menuName = "ScriptableObject/音频数据库配置文件", fileName = "AudioDatabaseClipsConfig")]
    public class AudioDatabaseClipsConfig : ScriptableObject
    {
        [SerializeField]
        private List<AudioItem> audioItems = new List<AudioItem>();

        /// <summary>
        /// Returns null when no item matches.
        /// </summary>
        public AudioClip GetAudioClip(IEnumerable<string> tags)
        {
            return GetAudioClips(tags).Select(x => x.audioClip).FirstOrDefault();
        }

        /// <summary>
        /// An item matches when it has every requested tag; extra tags on the item are allowed.
        /// Results keep list order and are evaluated lazily, and an empty tag set matches every
        /// item.
        /// </summary>
        public IEnumerable<AudioItem> GetAudioClips(IEnumerable<string> tags)
        {
            return audioItems.Where(x => tags.All(y => x.tags.Contains(y)));
        }
    }

    [System.Serializable]
    public class AudioItem
    {
        public string[] tags;
        public AudioClip audioClip;

        public AudioItem(string[] tags, AudioClip audioClip)
        {
            this.tags = tags;
            this.audioClip = audioClip;
        }
    }
}
