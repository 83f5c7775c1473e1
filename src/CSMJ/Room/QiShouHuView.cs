/*
 * Plays a player's QiShouHu reveal, in which the hand tiles named in the message are laid face up,
 * held, and stood up again. recvKaiPaiHu locks the player info panels and looks at the table. A
 * coroutine then runs the portrait, the type sprite and voice, the avatar's TuiMJ animation and
 * the reveal, and only unlocks the panels at its end. History messages skip the animation
 * entirely.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.GameModel;
using Common.GameModel.View;
using Components;
using Components.Avatar;
using Components.Attributes;
using GameBase;
using CSMJ.Messages;
using Mahjong;
using UnityEngine;

namespace CSMJ.Room
{
    /// <summary>
    /// 开牌胡
    /// </summary>
    public class QiShouHuView : ModelingViewInTime<QiShouHuModel>
    {
        public CSMJPlayerInfoManager BasePlayerInfoManager;

        [AllowNone]
        public PortraitsView portraitsView;

        // PortraitsData.Show.ShowSec 时长
        public float portraitShowSec = 1.2f;

        // 露出的手牌停留时间
        public float showHandSec = 3f;

        protected override void UpdateModel(QiShouHuModel model, ref float timeTaken)
        {
            // Reset models change nothing here and report no time.
            if (model.reset)
            {
                timeTaken = 0f;
                return;
            }

            timeTaken = recvKaiPaiHu(model);
        }

        /// <summary>
        /// Returns _defaultTimeTaken rather than the real animation length, which depends on the
        /// effect, the avatar animation and showHandSec.
        /// </summary>
        public float recvKaiPaiHu(QiShouHuModel msg)
        {
            //开牌时该禁用查看别家牌理的功能以防干扰开牌动作
            BasePlayerInfoManager.Interactable = false;
            BasePlayerInfoManager.LookAtTable(0f);

            if (msg.isHistory)
                return 0f;

            StartCoroutine(PlayKaiPaiHuCo(msg));
            return _defaultTimeTaken;
        }

        /// <summary>
        /// A delegate from the message takes precedence over portraitsView. With neither, no
        /// portrait is shown.
        /// </summary>
        private void showPortrait(WindDirection wind, float showSec, System.Action<PortraitsModel.Act> showDelegate)
        {
            //显示开牌胡大头动画
            PortraitsModel.Act portraitAct = new PortraitsModel.Act
            {
                seat = (TSeatType) wind,
                animMix = AvatarAnimMix.Make(AvatarGesture.WinGame, null, null, "kaipai", null, null),
                playTime = showSec,
            };

            if (showDelegate != null)
                showDelegate(portraitAct);
            else if (portraitsView != null) {
                portraitsView.ShowPortrait(portraitAct);
            }
        }

        private IEnumerator PlayKaiPaiHuCo(QiShouHuModel msg)
        {

            WindDirection wind = msg.wind;

            // 显示开牌胡大头动画
            showPortrait(wind, portraitShowSec, msg.showPortraitDelegate);

            // 播个开牌胡类型的动画（如：开杠后炮")
            ActionSpriteFx actionSpriteFx = BasePlayerInfoManager[wind].FindActionFx("qishouhu") as ActionSpriteFx;
            // Without a QiShouHu sprite effect on that panel, the sprite, the voice and their wait
            // are all skipped, and the reveal starts at once.
            if (actionSpriteFx != null)
            {
                actionSpriteFx.Init(new System.Collections.Hashtable()
                {
                    {"sprite", msg.type},
                });

                var end = BasePlayerInfoManager[wind].Character;


                //开牌胡类型的人声
                if (!string.IsNullOrEmpty(msg.regionID))
                    MahjongAudioSourceManager.Instance.PlayWinTypeVocal(msg.type, msg.regionID);
                    
                yield return actionSpriteFx.PlayOnceCo(null);

            }

            // 亮底牌，盖底牌
            TileHand hand = TileManager.Instance.Hands[wind];
            Tile[] tiles = null;
            // The South hand uses PickUngroupedTilesBySequence and every other wind uses
            // PickTilesOtherPlayerSequentially. The steps below tolerate a null or empty result.
            if (wind == WindDirection.South)
            {
                // 亮（并整理）自己的牌
                tiles = hand.PickUngroupedTilesBySequence(msg.tileCodes);
            }
            else
            {
                // 亮（并排列）别人的牌
                tiles = hand.PickTilesOtherPlayerSequentially(msg.tileCodes);
            }

            // History messages return before this coroutine starts, so !msg.isHistory is always
            // true here.
            System.Action action = () =>
            {
                if (tiles != null && tiles.Length > 0)
                {
                    foreach (Tile t in tiles)
                        t.Status = TileStatus.Laid;
                    hand.ArrangeTiles(!msg.isHistory, 0.2f, null, true);
                }
            };

            // 动作
            AvatarBuiltInAnim tool = AvatarBuiltInAnim.Current;
            // With an animation tool, the reveal is handed to TuiMJ and the coroutine waits for
            // the animation. Without one, the tiles are laid at once.
            if (tool != null)
            {
                yield return tool.TuiMJ(
                        RoomPlayerAvatar.GetInstance(false)[(TSeatType) wind],
                        action,
                        wind == WindDirection.South,
                        null);
            }
            else
            {
                action();
            }

            yield return new WaitForSeconds(showHandSec);

            if (tiles != null && tiles.Length > 0)
            {
                // 将亮出来的牌合起来
                foreach (Tile t in tiles)
                {
                    t.Status = TileStatus.Stand;
                }
                hand.ArrangeTiles(!msg.isHistory, 0.2f, null, true);

                // For other players, each revealed tile's code is set to 0 after a 0.1 second
                // pause. South keeps its codes.
                if (wind != WindDirection.South)
                {
                    yield return new WaitForSeconds(0.1f);
                    foreach (Tile t in tiles)
                    {
                        t.Code = 0;
                    }
                }
            }

            // Runs only after the full animation, so the panels stay locked during the reveal.
            BasePlayerInfoManager.Interactable = true;

        }
    }
}
