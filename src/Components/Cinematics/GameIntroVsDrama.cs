/*
 * VS-screen intro drama. Play fills vsScreen with the cached player infos and attaches introVsFx
 * to the player's own piece. After vsShowTime it clears the screen and calls afterPlay. It returns
 * vsShowTime as its duration.
 */
using Components.PlayerInfo;
using Components.UI.VersusScreen;
using GameBase.EngineImport;
using UnityEngine;

namespace Components.Cinematics
{
    public class GameIntroVsDrama : GameIntroDrama
    {
        [SerializeField] private VersusScreenBase vsScreen;
        [SerializeField] private float vsShowTime = 1.5f;
        [Tooltip("玩家自己VS屏碎片的下标")]
        [SerializeField] private int selfPieceIndex = 1;

        [SerializeField] private RectTransform introVsFx;

        // 提供外部使用的播音回调
        public System.Action onPlaySfx;
        
        private Coroutine _cVsHide;

        private void ShowSelfVersusFx()
        {
            // If no piece exists at selfPieceIndex, the effect and the onPlaySfx callback are both
            // skipped.
            var piece = vsScreen.GetPiece(selfPieceIndex);
            if (piece == null)
            {
                return;
            }

            // The effect is parented without keeping its world position and stretched with zero
            // offsets, so it fills the piece exactly.
            introVsFx.SetParent(piece.transform, false);
            introVsFx.anchorMin = Vector2.zero;
            introVsFx.anchorMax = Vector2.one;
            introVsFx.anchoredPosition = Vector2.zero;
            introVsFx.sizeDelta = Vector2.zero;
            // The effect goes after the first child when the piece has the Background decoration,
            // and first otherwise.
            int iconIndex = 1;
            if ((piece.decorations & VersusDecorations.Background) != VersusDecorations.Background)
            {
                iconIndex = 0;
            }
            introVsFx.SetSiblingIndex(iconIndex);
            introVsFx.gameObject.SetActive(true);
            onPlaySfx?.Invoke();
        }

        public override float Play(System.Action afterPlay)
        {
            // 播放时绑定信息，显示
            vsScreen.RefreshModel(_infos);
            ShowSelfVersusFx();
            
            // Stopping the earlier coroutine means a second Play within vsShowTime restarts the
            // timer. Otherwise the first timer would clear the screen early and call the older
            // afterPlay.
            if (_cVsHide != null)
            {
                StopCoroutine(_cVsHide);
                _cVsHide = null;
            }

            _cVsHide = StartCoroutine(PureCoroutine.Delay(() =>
            {
                vsScreen.RefreshModel(null);
                afterPlay?.Invoke();
            }, vsShowTime));

            return vsShowTime;
        }
    }
}
