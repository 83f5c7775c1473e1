/*
 * Moves each listed seat's hand of cards onto that seat's 3D avatar and back. For each seat with
 * an avatar, UpdateView puts the seat's card area under a new transform on the avatar's followPoi
 * bone, applies followLayout, and plays the PlayGroup gesture with the SitDown stance. With Reset
 * set, it restores originalLayout, clears the root and plays idle. While the cards are attached,
 * the view listens to onAvatarUpdated so that a replaced avatar gets its cards rebuilt and
 * reattached.
 */
using System.Threading.Tasks;
using UnityEngine;
using System.Linq;
using GameBase;
using Components.Card;
using Common;
using ViewComponents.Async;

namespace Components.Avatar
{
    [System.Serializable]
    public class CardIntoHandViewModel
    {
        public TSeatType[] applySeats;
        public bool Reset = false;
    }

    public class CardIntoHandView : ModelingView<CardIntoHandViewModel>
    {
        /// <summary>
        /// Indexed by the seat's numeric value, so every seat in the model must be a valid index
        /// into this array.
        /// </summary>
        [SerializeField, ArrayLabel("座位0手牌", "座位1手牌", "座位2手牌", "座位3手牌", "座位4手牌")]
        private CardArea[] source;
        [SerializeField] private AvatarPoi.Interest followPoi;
        
        [Header("跟随参数")]
        [SerializeField] private Vector3 positionOffset;
        [SerializeField] private Vector3 rotateOffset;
        [SerializeField] private Vector3 scale = Vector3.one * 0.1f;
        [SerializeField] private Components.Card.CardsLayout originalLayout;
        [SerializeField] private Components.Card.CardsLayout followLayout;

        private CardIntoHandViewModel _viewModel;

        private RoomPlayerAvatar PlayerManager => RoomPlayerAvatar.GetInstance(false);

        public override Task UpdateView(CardIntoHandViewModel model)
        {
            // Without a RoomPlayerAvatar instance, nothing changes and the previous model is kept.
            if (PlayerManager == null)
            {
                return Task.CompletedTask;
            }

            _viewModel = model;

            if (model.Reset)
            {
                _viewModel.applySeats.ForEach(seat =>
                {
                    ResetFollowTarget(source[(int)seat]);
                    PlayerManager[seat]?.PlayIdle();
                });
                // Unsubscribes so that later avatar swaps no longer pull cards back onto avatars.
                PlayerManager.onAvatarUpdated.RemoveListener(ReBindingCardAndAvatar);
                return Task.CompletedTask;
            }

            _viewModel.applySeats.ForEach(seat =>
            {
                var player = PlayerManager[seat];
                
                // A seat without an avatar keeps its current card root.
                if (player == null)
                {
                    return;
                }
                
                SetFollowTarget(source[(int)seat], player);
                PlayTakeCardAnim(player);
            });
            
            // Removes the listener before adding it, so repeated updates do not stack duplicate
            // subscriptions.
            PlayerManager.onAvatarUpdated.RemoveListener(ReBindingCardAndAvatar);
            PlayerManager.onAvatarUpdated.AddListener(ReBindingCardAndAvatar);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Acts only on seats in the most recently stored model. It rebuilds the card area first
        /// when a CardManager exists, then reattaches the area to the new avatar.
        /// </summary>
        private void ReBindingCardAndAvatar(TSeatType seatType, AvatarPlayer player)
        {
            if (!_viewModel.applySeats.Contains(seatType))
            {
                return;
            }
            
            if (CardManager.Instance != null)
            {
                CardManager.Instance.RebuildArea(source[(int)seatType]);
            }

            SetFollowTarget(source[(int)seatType], player);
            PlayTakeCardAnim(player);
        }

        private void PlayTakeCardAnim(AvatarPlayer player)
        {
            var anim = AvatarAnimMix
                .Make(gesture: AvatarGesture.PlayGroup, stance: AvatarStance.SitDown)
                .OnKill(finish =>
                {
                });
            player.anim.Play(anim, stopPlayingSequence: true);
        }

        private async Task DelayPlayTakeCardAnim(AvatarPlayer player)
        {
            await new WaitForSeconds(1.0f);
            PlayTakeCardAnim(player);
        }

        /// <summary>
        /// Sets the parent before the local values, so positionOffset, rotateOffset (in Euler
        /// degrees) and scale are all relative to the bone. If the avatar has no bone for
        /// followPoi, the new root stays at the scene's top level.
        /// </summary>
        private void SetFollowTarget(CardArea cardArea, AvatarPlayer player)
        {
            var root = new GameObject().transform;
            root.parent = player.poi[followPoi];
            root.localPosition = positionOffset;
            root.localScale = scale;
            root.localRotation = Quaternion.Euler(rotateOffset);
            cardArea.safeLayout = followLayout;
            cardArea.SetRoot(root, true);
        }

        /// <summary>
        /// Reverses SetFollowTarget: restores the original layout and clears the custom root.
        /// </summary>
        private void ResetFollowTarget(CardArea cardArea)
        {
            cardArea.safeLayout = originalLayout;
            cardArea.SetRoot(null, true);
        }
    }
}
