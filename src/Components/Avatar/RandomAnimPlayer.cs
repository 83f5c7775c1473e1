/*
 * Plays randomly timed avatar animations for each seat. UpdateView cancels any running loops, and
 * unless Reset is set, it selects the configured items for the requested category. It then starts
 * one loop per seat, all sharing one cancellation token. Each loop steps through the items in
 * order, waits a random time taken from the item's PlayDuration, then plays the item's mix on that
 * seat's avatar. The loop stops when the token is cancelled or the component is disabled.
 */
using Common;
using ExtSystem;
using GameBase;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Assertions;
using ViewComponents.Async;
using ViewComponents.Data;

namespace Components.Avatar
{
    public class RandomAnimPlayerModel
    {
        public bool Reset = false;
        public RdAnimCategory Category;
        public TSeatType[] ApplySeats;
    }

    public class RandomAnimPlayer : ModelingView<RandomAnimPlayerModel>
    {
        [SerializeField]
        private ConfigItem[] AnimConfig;

        [System.Serializable]
        private class ConfigItem
        {
            public RdAnimCategory Category;
            public IntRange PlayDuration;
            public bool usingGesture;
            public AvatarGesture gesture;
            public bool usingStance;
            public AvatarStance stance;
            public bool usingEmotion;
            public AvatarEmotion emotion;
            public string stanceKey;
            public string gestureKey;
            public string emotionKey;

            /// <summary>
            /// Passes only the parts whose using flag is set and passes null for the rest; all
            /// three keys are passed unchanged.
            /// </summary>
            public AvatarAnimMix ToAnimMix()
            {
                return AvatarAnimMix.Make(
                    usingGesture ? gesture : null,
                    usingStance ? stance : null,
                    usingEmotion ? emotion : null,
                    gestureKey: gestureKey,
                    stanceKey: stanceKey,
                    emotionKey: emotionKey);
            }
        }

        private ConfigItem[] playingItems;
        private CancellationTokenSource playingTask;

        public override Task UpdateView(RandomAnimPlayerModel model)
        {
            // Cancels first, so a new category or a Reset stops the previous loops at their next
            // check.
            playingTask?.Cancel();

            if (model.Reset)
            {
                return Task.CompletedTask;
            }

            playingItems = AnimConfig
                .Where(c => c.Category == model.Category)
                .ToArray();

            // Uses one token for all seats, so the next UpdateView stops every loop together.
            playingTask = new();
            model.ApplySeats.ForEach(seat =>
            {
                Play(seat, playingItems, playingTask.Token);
            });
            
            return Task.CompletedTask;
        }

        private async Task Play(TSeatType seatType, ConfigItem[] configItems, CancellationToken token)
        {
            var playingItemIdx = 0;

            while (!token.IsCancellationRequested && enabled)
            {
                // Picks items round-robin: with items A and B the loop plays A, B, A, B, each
                // after its own random wait.
                var configItem = configItems[playingItemIdx++ % configItems.Length];
                await new WaitForSeconds(Random.Range(configItem.PlayDuration.Min, configItem.PlayDuration.Max));
                // Checks again after the wait, so a cancel or disable during the wait plays
                // nothing.
                if (!token.IsCancellationRequested && enabled)
                {
                    PlayAnim(seatType, configItem);
                }
            }
        }

        private void PlayAnim(TSeatType seatType, ConfigItem configItem)
        {
            RoomPlayerAvatar.GetInstance(false)[seatType].anim.Play(configItem.ToAnimMix(), stopPlayingSequence: true);
        }
    }
}
