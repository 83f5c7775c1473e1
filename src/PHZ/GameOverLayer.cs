/*
 * Plays the end-of-round sequence for a ZiPaiGameOverModel. A negative winner index shows the
 * no-winner banner and sound. Otherwise a coroutine runs the card commands from model.showCard in
 * a fixed order: last drawn card, win card from outside, win card from hand with the avatar
 * animation or the plain hand reveal, and win card from melds. Then come the flipped xing cards
 * and the base cards. The coroutine waits between steps using the public timing fields, then hides
 * the layer, closes the next-game view, resets the fan-xing view and calls model.onDone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Mahjong;
using Components;
using Components.Cam;
using Components.Avatar;
using Components.Card;
using Components.UI;
using GameBase;
using Common;
using Common.Account;
using Common.GameModel;
using Common.GameModel.View;
using ScripCardType;

namespace PHZ
{
    public class GameOverLayer : ModelingViewInTime<ZiPaiGameOverModel>
    {
        /// <summary>
        /// Seconds the no-winner banner stays up before the layer closes.
        /// </summary>
        public float GameOverLayerShowTime = 2f;
        public float ShowWinCardsTimes = 2f;
        public float showHandCardTimes = 1f;
        public float ShowBaseCardsTimes = 2f;

        /// <summary>
        /// These four durations set the waits between the three card steps and the highlight reset
        /// in ShowFanXingCard.
        /// </summary>
        public float tFanPai = 0.5f;
        public float tFanPaiFei = 0.5f;
        public float tFanPaiWait = 0.5f;
        public float tFanPaiReturn = 0.5f;

        [Header("荒庄")]
        public GameObject HuangZhuangObject;

        /// <summary>
        /// Indexed by seat, so the list order must follow the TSeatType values.
        /// </summary>
        [Header("胡牌")]
        public List<GameObject> HuPopList;
        /// <summary>
        /// Indexed by the win card's FanPaoViewIndex, and only used when that index is zero or
        /// more.
        /// </summary>
        public List<ActionFx> PaoPopList;
        public AvatarAnimDiuPai diuPai;

        [Header("翻醒")]
        public List<GameObject> FanXingList;
        public FanXingView fanxing;

        public LayoutChangerByCount baseCardChanger;
        public GameObject fanXingFlagCount;
        /// <summary>
        /// Template label: one copy is made for each flipped xing card in the detailed sequence.
        /// </summary>
        public FlagView fanXingCount;
        /// <summary>
        /// Its position and rotation are where each per-card count label flies to, and it is shown
        /// during the batch flip.
        /// </summary>
        public GameObject fanXingFlagSum;
        public FlagView fanXingSum;

        [Header("其他")]
        public Components.Game.View.NextGameView vNextGame;

        private PlayerViewHub playerViewHub { get { return PlayerViewHub.Instance; } }
        private CardManager cardManager { get { return CardManager.Instance; } }

        /// <summary>
        /// Mathf.Max clamps a negative winner index to 0, so the no-winner case still gets a valid
        /// sound type, taken from view index 0.
        /// </summary>
        protected override void UpdateModel(ZiPaiGameOverModel model, ref float timeTaken)
        {
            var sound = playerViewHub.GetSoundType(Mathf.Max(0, model.winnerViewIdx));
            gameObject.SetActive(true);

            if (model.winnerViewIdx < 0)
            {
                StartCoroutine(WinNone(model.onDone, sound.regionId, sound.sex));
            }
            else
            {
                StartCoroutine(PlayWinCardAnimator(model, sound.regionId, sound.sex));
            }
        }

        // 荒庄效果
        private IEnumerator WinNone(System.Action onDone, string regionID, TSex sex)
        {
            HuangZhuangObject.SetActive(true);
            PHZAudioSourceMgr.instance().playAction(regionID, sex, "HuangPai");
            PHZAudioSourceMgr.instance().playWinNone();
            yield return new WaitForSeconds(GameOverLayerShowTime);

            HuangZhuangObject.SetActive(false);
            gameObject.SetActive(false);
            if (onDone != null) onDone();
            else AppController.Instance.LoadRoomSceneFromBalance();
        }

        /// <summary>
        /// The pop stays on for a fixed 2 seconds; casting the seat to int makes it the list index.
        /// </summary>
        private IEnumerator PlayPop(List<GameObject> PopList, TSeatType seat)
        {
            PopList[(int)seat].SetActive(true);
            yield return new WaitForSeconds(2f);
            PopList[(int)seat].SetActive(false);
        }

        private IEnumerator PlayWinCardAnimator(ZiPaiGameOverModel model, string regionID, TSex sex)
        {
            var winSeatType = model.winnerViewIdx;

            var gameData = model.gameData;
            var wind = gameData.WindCard;
            // The self-drawn win and the ordinary win play different action sounds.
            PHZAudioSourceMgr.instance().playAction(regionID, sex, wind.IsZiMo ? "MoHu" : "Hu");
            if (vNextGame != null)
            {
                // The next-game model is wrapped so that clicking it also closes the view.
                vNextGame.UpdateModel(model.NextGameModel.WrapOnClick(() =>
                {
                    vNextGame.Close();
                }));
            }

            PHZAudioSourceMgr.instance().playWinSmile(sex);
            StartCoroutine(PlayPop(HuPopList, (TSeatType)winSeatType));
            if (wind.FanPaoViewIndex >= 0)
            {
                StartCoroutine(PaoPopList[wind.FanPaoViewIndex].PlayOnceCo());
            }

            // Each field of cmds is null when that step does not apply, and the code below skips
            // those steps.
            var cmds = model.showCard(cardManager);

            float t=0;

            if (cmds.dealLastCard != null)
            {
                t = cardManager.UpdateModel(cmds.dealLastCard);
                yield return new WaitForSeconds(0.6f);
            }

            if (cmds.showWinCardFromOut != null)
            {
                PHZAudioSourceMgr.instance().playShowWinCard();
                t = cardManager.UpdateModel(cmds.showWinCardFromOut);

                yield return new WaitForSeconds(ShowWinCardsTimes);
            }

            CardCmds[] showWinCardFromHand = null;

            if (cmds.showWinCardFromHand != null)
            {
                // InsertArea routes the move through Temp area 0. Step 0 brings the card into that
                // area and step 1 carries it on from there.
                showWinCardFromHand = cmds.showWinCardFromHand.InsertArea(new CardAreaId(CardAreaType.Temp, 0));

                showWinCardFromHand[0].isHistory = true;

                if (cmds.showHandCard != null)
                {
                    t = cardManager.UpdateModel(cmds.showHandCard);
                }
                // The camera turns to the winner's avatar while it plays the throw, and is reset
                // afterwards.
                CameraManager.FindInstance.FreeLook(CameraPresetHelper.RoomAvatarSlope(winSeatType));
                {

                    // WinDone is passed as both trailing callbacks to the animation helper, so
                    // step 1 runs from either of those paths.
                    System.Action WinDone = () => { t = cardManager.UpdateModel(showWinCardFromHand[1]); };
                    AvatarAnimHelper.AvatarAnimParameter param =
                        new AvatarAnimHelper.AvatarAnimParameter(AvatarGesture.WinGame, "diupai", "Win_DiuPaiFinish");
                    yield return AvatarAnimHelper.Run(winSeatType, param,
                    plr =>
                    {
                        // The Temp area is rooted at the avatar's right thumb tip before step 0
                        // runs, so the card is placed at the avatar's hand.
                        cardManager.GetCardArea(CardAreaType.Temp, 0).CardRoot =
                            plr.poi[AvatarPoi.Interest.IndexThumbFingerTipR];

                        cardManager.UpdateModel(showWinCardFromHand[0]);
                    },
                    WinDone, WinDone);
                }
                CameraManager.FindInstance.ResetLook();
                yield return new WaitForSeconds(1f);
            }
            else if (cmds.showHandCard != null)
            {
                t = cardManager.UpdateModel(cmds.showHandCard);

                yield return new WaitForSeconds(showHandCardTimes);
            }

            if (cmds.showWinCardFromPoint != null)
            {
                t = cardManager.UpdateModel(cmds.showWinCardFromPoint);
                // The win gesture is played on the winner's avatar, and the coroutine waits for
                // that tween sequence to complete.
                var seq =
                    RoomPlayerAvatar.GetInstance(false).Avatars[winSeatType].anim.Play(
                        AvatarAnimMix.Make(AvatarGesture.WinGame, null, null, "huapai"), true);
                CameraManager.FindInstance.FreeLook(CameraPresetHelper.RoomAvatarSlope(winSeatType));
                yield return seq.WaitForCompletion();
                CameraManager.FindInstance.ResetLook();
            }

            List<TFanXing> fx=  gameData.FanXing;
            // The xing sequence needs both at least one flipped card and a money value, because
            // FanXingMoney.Value is read below.
            bool showFanXing=fx.Count>0 && gameData.FanXingMoney != null;
            GameObject fxSumObj = null;
            // Only for winner view index 0 does each card get its own flip, label and highlight.
            // Any other winner gets one batch flip further down.
            if (showFanXing && winSeatType==0)
            {
                // ForceMinLayout returns how long the layout change takes, and the coroutine waits
                // exactly that long.
                t = baseCardChanger.ForceMinLayout(true, true);
                yield return new WaitForSeconds(t);
                var sum=0;
                for (int i = 0; i < fx.Count; i++)
                {
                    var card = fx[i].Card;
                    sum += fx[i].XingCount;
                    PHZAudioSourceMgr.instance().playOutCard(regionID, sex, (int)card);
                    // A fresh label is cloned per card. For example, counts 2 and 3 show "+2" and
                    // then "+3", while the sum flag shows "+2" and then "+5".
                    var cv = Object.Instantiate(fanXingCount, fanXingCount.transform.parent, false);
                    cv.Show("+" + fx[i].XingCount);

                    yield return ShowFanXingCard(winSeatType, card, cv);
                    // The first clone is kept until final cleanup and the later ones are destroyed
                    // as soon as their card finishes.
                    if(i == 0){
                        fxSumObj = cv.gameObject;
                    }else{
                        GameObject.Destroy(cv.gameObject);
                    }
                    fanXingSum.Show("+" + sum).Show(true);
                }
                yield return fanxing.ShowFanXing(null, gameData.FanXingMoney.Value, null);
                baseCardChanger.ForceMinLayout(false, false);
            }
            else if(showFanXing)
            {
                var sum = 0;
                TScripCardNo[] xing = new TScripCardNo[fx.Count];
                for (int i = 0; i < fx.Count; ++i)
                {
                    xing[i] = fx[i].Card;
                    sum += fx[i].XingCount;
                }

                t = cardManager.UpdateModel(new CardCmds(CardAreaType.Init, 0, CardInfoFormater.Format(xing), CardAction.Fan, CardAreaType.Fan, 2));
                fanXingSum.Show("+" + sum).Show(true);
                fanXingFlagSum.SetActive(true);
                yield return new WaitForSeconds(t);
                yield return fanxing.ShowFanXing(null, gameData.FanXingMoney.Value, null);
            }

            PHZAudioSourceMgr.instance().playShowBottomCard();
            if (cmds.showBaseCard != null)
            {
                t = cardManager.UpdateModel(cmds.showBaseCard);
                yield return new WaitForSeconds(ShowBaseCardsTimes);
            }

            // Cleanup runs whichever xing branch ran, including none; it clears the sum flag and
            // destroys the kept clone.
            fanXingSum.Show(false).Show("");
            fanXingFlagSum.SetActive(false);
            if(fxSumObj != null){
                GameObject.Destroy(fxSumObj);
            }
            gameObject.SetActive(false);
            if (vNextGame != null) vNextGame.Close();

            fanxing.Reset();

            // onDone is invoked only after every step above has finished.
            if (model.onDone != null) model.onDone();
        }

        /// <summary>
        /// Flips one xing card in three steps, with Fan areas 0 and 1 inserted as stops. The
        /// winner's Point and HandShow cards that match the counted card stay highlighted from the
        /// start until the last step ends. Meanwhile the count label appears, fades out and flies
        /// to the sum flag.
        /// </summary>
        private IEnumerator ShowFanXingCard(int winnerIdx, TScripCardNo fanCard, FlagView countView)
        {
            bool showYiXing = false;
            var steps = new CardCmds(CardAreaType.Init, 0, CardInfoFormater.Format(fanCard), CardAction.Fan, CardAreaType.Fan, 2, showYiXing)
                .InsertArea(new CardAreaId(CardAreaType.Fan, 0), new CardAreaId(CardAreaType.Fan, 1));

            var xing = FanXingCard2CountedCard(fanCard);

            var xings = cardManager.GetCardArea(CardAreaType.Point, winnerIdx).FindCards((int)xing);
            xings.AddRange(cardManager.GetCardArea(CardAreaType.HandShow, winnerIdx).FindCards((int)xing));
            xings.ForEach(c => c.ColorMode = CardColor.Highlight);

            cardManager.UpdateModel(steps[0]);
            yield return new WaitForSeconds(tFanPai);
            countView.Show(true);

            // The clone is set back to full alpha before it is faded out below.
            countView.txtMesh.color = countView.txtMesh.color.WithNewAlpha(1);
            cardManager.UpdateModel(steps[1]);
            yield return new WaitForSeconds(tFanPaiFei);

            // The fade runs over tFanPaiWait and the coroutine waits the same time, so the label
            // is transparent before it moves.
            DOTween.ToAlpha(() => countView.txtMesh.color, c => countView.txtMesh.color = c, 0, tFanPaiWait);

            yield return new WaitForSeconds(tFanPaiWait);
            // The 0.1-second move and rotate toward the sum flag are not awaited; the next card
            // step starts right away.
            var seq = DOTween.Sequence();
            seq.Join(countView.transform.DOMove(fanXingFlagSum.transform.position, 0.1f));
            seq.Join(countView.transform.DORotateQuaternion(fanXingFlagSum.transform.rotation, 0.1f));

            cardManager.UpdateModel(steps[2]);
            yield return new WaitForSeconds(tFanPaiReturn);
            xings.ForEach(c => c.ColorMode = CardColor.Default);
        }

        /// <summary>
        /// Maps a flipped card to the card it counts: the next card number. The two 10 cards step
        /// back by ten first, so scDa_10 becomes scDa_10 - 9, wrapping to the start of its range.
        /// </summary>
        private TScripCardNo FanXingCard2CountedCard(TScripCardNo card){
            if(card==TScripCardNo.scDa_10 || card == TScripCardNo.scXiao_10){
                card -= 10;
            }
            return card+1;
        }
    }
}
