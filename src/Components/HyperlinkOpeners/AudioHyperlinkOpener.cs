/*
 * Plays the audio clip the database returns for a hyperlink and completes only after the clip's
 * reported length has passed, so a caller awaiting OpenAsync resumes when playback ends.
 */
using System.Threading.Tasks;
using Components.Audio;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using UnityEngine;

namespace Components.HyperlinkOpeners
{
    public class AudioHyperlinkOpener: AHyperlinkOpener<AudioHyperlink>
    {
        private readonly IAudioPlayer _player;
        private readonly IAudioClipDatabase _database;
        
        public AudioHyperlinkOpener(
            IAudioPlayer audioPlayer,
            IAudioClipDatabase database
        )
        {
            _player = audioPlayer;
            _database = database;
        }

        public override async Task<AudioHyperlink> OpenAsync(AudioHyperlink hyperlink)
        {
            AudioClip clip = _database.GetAudioClip(hyperlink);
            // The value PlayOneShot returns is treated as seconds: 1.5 becomes a 1500 ms delay,
            // and the int cast drops any fraction of a millisecond.
            await Task.Delay((int) (_player.PlayOneShot(clip) * 1000));

            return hyperlink;
        }
    }
}
