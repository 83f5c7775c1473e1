/*
 * Drives one player's panel on the versus screen from two model types. A PlayerInfoViewModel sets
 * every label, flag and color at once. A PlayerInfoChangesModel animates a money and experience
 * change and reports how long that takes through timeTaken. Most serialized references are
 * null-checked before use, so one component can serve layouts that leave parts out. Show and Hide
 * pair the in/out animation playlist with a scale tween on btnTempOut, and Show can schedule its
 * own hide.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Cheers;
using Components.PlayerInfo;
using Components.UIAnimation;

namespace Components.UI.VersusScreen
{
    public class VersusInfo : ModelingViewInTime<PlayerInfoChangesModel, PlayerInfoViewModel>
    {
        public PlayerInfoViewModel model { get; private set; }
        [SerializeField] Text txtName;
        [SerializeField] Text txtMoney;
        [SerializeField] Text txtGem;
        [SerializeField] Text txtRegion;
        [SerializeField] Text txtGrade;
        [SerializeField] Text txtWeiXin;
        [SerializeField] GameObject goWeiXin;
        [SerializeField] GameObject goConsortia;
        [SerializeField] Text txtConsortiaLevel;
        [SerializeField] Text txtConsortiaName;
        [SerializeField] GameObject goExp;
        [SerializeField] Image imgExpBar;
        [SerializeField] Text txtExpTip;
        [SerializeField] GameObject goOffline;
        [SerializeField] GameObject goDealer;
        [SerializeField] Text txtDealer;
        [SerializeField] [Help("0为不是庄家的图，1为是庄家的图")]
        Image imgDealerHighlight;
        [ArrayLabel(new string[] { "闲家", "庄家" })]
        [SerializeField] Sprite[] dealerHighlightSprites;
        [SerializeField] Button btnTempOut;
        [Header("对战设置")]
        [SerializeField] Image imgMoneySign;
        [SerializeField] Sprite spriteMoneyIcon;
        [SerializeField] Sprite spriteScoreIcon;
        [SerializeField] string scoreName;
        [SerializeField] Text txtScoreName;
        [SerializeField] GameObject hostFlag;
        [SerializeField] GameObject readyFlag;
        [Header("动画设置")]
        [SerializeField] UIAnimationInOutPlaylist inOutAnims;
        
        VerticalScrollShowcase[] _showcases;
        TextVerticalGradientColor _moneyGrad;
        /// <summary>
        /// Looked up lazily from txtMoney and cached. When no gradient component exists the lookup
        /// returns null and is repeated on the next access, and callers then color the plain text
        /// instead.
        /// </summary>
        TextVerticalGradientColor moneyGrad
        {
            get
            {
                if (_moneyGrad != null) return _moneyGrad;
                if (txtMoney == null) return null;
                _moneyGrad = txtMoney.GetComponent<TextVerticalGradientColor>();
                return _moneyGrad;
            }
        }
        /// <summary>
        /// Seconds for the experience bar fill. PlayGradeChange returns this value as its duration
        /// and, on a level-up, splits it across the two fills.
        /// </summary>
        private float expAddDuration = 0.7f;
        /// <summary>
        /// Seconds passed to the tip's fade effect as its wait time.
        /// </summary>
        private float expTipWaitDuration = 1.0f;

        void Awake()
        {
            // Gathered once; each one is refreshed at the end of every full model update.
            _showcases = GetComponents<VerticalScrollShowcase>();
            // Passes the stored model, which is null until an update has run, to the base class's
            // single-argument overload.
            UpdateModel(model);
        }

		[TestModel("玩家模型")]
		public PlayerInfoViewModel PlayerInfoViewModel;
		[TestModel("玩家模型")]
		public PlayerInfoChangesModel PlayerInfoChangesModel;

		/// <summary>
		/// Stores the model first, even when it is null or empty, so the property always reflects
		/// the last update; timeTaken is left as passed in.
		/// </summary>
		protected override void UpdateModel(PlayerInfoViewModel m, ref float timeTaken)
        {
            model = m;
            // A null or empty model hides the whole panel and skips every field below, so the
            // hidden labels keep their previous values.
            if (m == null || m.IsEmpty)
            {
                gameObject.SetActive(false);
                return;
            }
            else
            {
                gameObject.SetActive(true);
            }
            // Show(-1) shows the panel without scheduling a hide, because Show only schedules one
            // for a positive delay.
            if (inOutAnims != null)
            {
                if (m.IsFadedOut)
                {
                    Hide();
                }
                else
                {
                    Show(-1);
                }
            }
            if (txtName != null) txtName.text = m.Name;
            if (txtMoney != null) txtMoney.text = m.Money.ToString();
            if (txtGem != null)
            {
                // A null Gem hides the gem label rather than showing zero.
                if (m.Gem != null)
                {
                    txtGem.gameObject.SetActive(true);
                    txtGem.text = m.Gem.Value.ToString();
                }
                else
                {
                    txtGem.gameObject.SetActive(false);
                }
            }
            // Non-negative money, zero included, uses the positive color pair. With a gradient
            // both ends are set; otherwise only the bottom color goes to the plain text.
            Color2 moneyColor = m.Money >= 0 ? UIUtility.PositiveColor : UIUtility.NegativeColor;
            if (moneyGrad == null)
            {
                if (txtMoney != null) txtMoney.color = moneyColor.bottomColor;
            }
            else
            {
                moneyGrad.colorTop = moneyColor.topColor;
                moneyGrad.colorBottom = moneyColor.bottomColor;
            }
            if (txtRegion != null) txtRegion.text = m.Region;
            if (txtGrade != null) txtGrade.text = m.grade.ToString();
            if (goWeiXin != null)
            {
                // A null or empty WeiXin name hides the whole group, and the text is written only
                // when the group is shown.
                var goShow = !String.IsNullOrEmpty(m.WeiXinName);
                goWeiXin.SetActive(goShow);
                if (goShow) txtWeiXin.text = m.WeiXinName;
            }
            if (goConsortia != null)
            {
                var goShow = !String.IsNullOrEmpty(m.ConsortiaName);
                goConsortia.SetActive(goShow);
                // Logs only for players that have a name.
                if (!string.IsNullOrEmpty(m.Name))
                {
                    PrettyLog.Log("[{0}] @ {1} show consortia? {2} => gameobject.active? {3}",
                    m.Name, m.ConsortiaName, goShow, goConsortia.activeSelf);
                }
                if (goShow)
                {
                    txtConsortiaLevel.text = m.ConsortiaLevel.ToString();
                    txtConsortiaName.text = m.ConsortiaName;
                }
            }
            // The experience bar stays hidden on a full update; PlayGradeChange turns it back on
            // when it animates a change.
            if (goExp != null) goExp.SetActive(false);
            if (goDealer != null) goDealer.gameObject.SetActive(m.IsDealer);
            // The dealer label takes precedence over the IsXianJia label, and a player with
            // neither flag gets an empty string.
            if (txtDealer != null) txtDealer.text = m.IsDealer ? "庄" : (m.IsXianJia ? "闲" : "");
            // Index 1 is the dealer sprite and index 0 the other one, so the array needs both
            // entries.
            if (imgDealerHighlight != null) imgDealerHighlight.sprite = dealerHighlightSprites[m.IsDealer ? 1 : 0];
            // Any state other than dtNormal shows the offline marker.
            if (goOffline != null) goOffline.gameObject.SetActive((m.State != GameBase.TUserState.dtNormal));
            if (_showcases != null)
            {
                foreach (var showcase in _showcases)
                {
                    showcase.Refresh();
                }
            }
            // Battle mode swaps the money icon for the score icon and shows the score label.
            // Outside battle the host and ready flags stay hidden whatever IsHost and IsReady say.
            if (imgMoneySign != null)
            {
                imgMoneySign.sprite = m.IsBattle ? spriteScoreIcon : spriteMoneyIcon;
            }
            if (txtScoreName != null)
            {
                txtScoreName.gameObject.SetActive(m.IsBattle);
                txtScoreName.text = m.IsBattle ? scoreName : String.Empty;
            }
            if (hostFlag != null)
            {
                hostFlag.SetActive(m.IsBattle && m.IsHost);
            }
            if (readyFlag != null)
            {
                readyFlag.SetActive(m.IsBattle && m.IsReady);
            }
        }

        /// <summary>
        /// The parameter hides the model property here. Both animations start together, so the wait
        /// is the longer one: a 1.5 s money count and a 0.7 s exp fill give timeTaken 1.5.
        /// </summary>
        protected override void UpdateModel(PlayerInfoChangesModel model, ref float timeTaken)
        {
            var moneyPlayTime = PlayMoneyChange(model.oldMoney, model.moneyChange);
            var gradePlayTime = PlayGradeChange(model.oldGrade, model.newGrade);
            timeTaken = Mathf.Max(moneyPlayTime, gradePlayTime);
        }

        public void Show(float delayToHide)
        {
            inOutAnims.PlayIn();
            // Kills any tween still on the button, including a delayed hide from an earlier Show,
            // before new ones start.
            btnTempOut.transform.DOKill();
            btnTempOut.transform.DOScale(0f, 0.5f).OnStart(() =>
            {
                PrettyLog.Log("btntempout: doing <color=green>show</color> scale anim");
            });
            // Only a positive delay schedules an automatic hide. The second scale tween waits
            // delayToHide seconds, then plays the out animation from its OnStart while it scales
            // the button back to 1, as Hide does.
            if (delayToHide > 0f)
            {
                btnTempOut.transform.DOScale(1f, 0.5f).SetDelay(delayToHide).OnStart(() =>
                {
                    inOutAnims.PlayOut();
                });
            }
        }

        public void Hide()
        {
            inOutAnims.PlayOut();
            // DOKill cancels a pending delayed hide, so PlayOut does not fire a second time later.
            btnTempOut.transform.DOKill();
            btnTempOut.transform.DOScale(1f, 0.5f).OnStart(() =>
            {
                PrettyLog.Log("btntempout: doing <color=red>hide</color> scale anim");
            });
        }

        /// <summary>
        /// Writes the number only; unlike a full update, it leaves the money color unchanged.
        /// </summary>
        public void SetMoney(long money)
        {
            if (txtMoney != null)
            {
                txtMoney.text = money.ToString();
            }
        }

        float PlayMoneyChange(long oldMoney, long moneyChange)
        {
            // Returns 0 when there is no money label, so it adds no wait. The target is oldMoney +
            // moneyChange: 100 and -250 give -150, which picks the negative color.
            if (txtMoney == null) return 0f;
            var newMoney = oldMoney + moneyChange;
            var anim = UIUtility.PlayNumberAnimationByTicks(txtMoney, newMoney, newMoney >= 0 ? UIUtility.PositiveColor : UIUtility.NegativeColor, "{0}", null, 0.01f, 2f);
            return anim.duration;
        }

        float PlayGradeChange(GameBase.TGrade oldGrade, GameBase.TGrade newGrade)
        {
            // Without the bar objects nothing plays and 0 is returned.
            if (goExp == null || imgExpBar == null) return 0f;
            goExp.SetActive(true);
            // Sets the bar to the old progress so the fill animates from the player's previous
            // state.
            imgExpBar.fillAmount = oldGrade.GetProgress();
            if (model != null) PrettyLog.Log("{0} is exp up (old: {1}, new: {2})", model.Name, oldGrade, newGrade);
            var seq = DOTween.Sequence();
            // Within the same grade the bar fills to the new progress while the tip shows the
            // experience gained; curExp going from 30 to 45 shows +15.
            if (GameBase.TGrade.IsGainExperience(oldGrade, newGrade))
            {
                txtExpTip.text = String.Format("经验+{0}", newGrade.curExp - oldGrade.curExp);
                seq.AppendCallback(() => PlayAddExpSfx())
                    .Append(imgExpBar.DOFillAmount(newGrade.GetProgress(), expAddDuration))
                    .Join(PlayExpTip());
            }
            else if (GameBase.TGrade.IsUpdateGrade(oldGrade, newGrade))
            {
                txtExpTip.text = "升级了！";

                // A level-up splits the fill into the rest of the old grade and the new grade's
                // progress, with durations in proportion. Old progress 0.6 and new 0.2 give preA
                // 0.4 and postA 0.2, so 2/3 and 1/3 of 0.7 s: about 0.47 s, then 0.23 s.
                var preA = 1f - oldGrade.GetProgress();
                var postA = newGrade.GetProgress();

                var preT = preA / (preA + postA);
                var postT = postA / (preA + postA);

                var preDuration = preT * expAddDuration;
                var postDuration = postT * expAddDuration;
                // The order matters. The bar reaches full, then empties as the new grade text and
                // sound appear, the grade flash plays, and only then does the bar fill to the new
                // progress.
                seq.AppendCallback(() => PlayAddExpSfx())
                    .Append(imgExpBar.DOFillAmount(1f, preDuration)).Join(PlayExpTip())
                    .AppendCallback(() =>
                    {
                        imgExpBar.fillAmount = 0f;
                        txtGrade.text = newGrade.grade.ToString();
                        PlayUpgradeSfx();
                    })
                    .Append(PlayUpgrade(oldGrade, newGrade))
                    .Append(imgExpBar.DOFillAmount(newGrade.GetProgress(), postDuration));
            }
            else
            {
                // With neither a gain nor a level-up the tip is cleared and nothing is queued.
                txtExpTip.text = String.Empty;
            }
            // The reported duration is expAddDuration in every branch and does not include the
            // flash or the tip tween.
            return expAddDuration;
        }

        /// <summary>
        /// Sets the grade text and bar with no animation. The fill is curExp / upgradeExp, so 30 of
        /// 120 gives 0.25.
        /// </summary>
        public void UpdateGrade(GameBase.TGrade grade)
        {
            if (txtGrade != null)
            {
                txtGrade.text = grade.grade.ToString();
            }
            if (imgExpBar != null)
            {
                imgExpBar.fillAmount = (float)grade.curExp * 1f / grade.upgradeExp;
            }
        }

        Tween PlayUpgrade(GameBase.TGrade oldGrade, GameBase.TGrade newGrade)
        {
            // Returns the flash tween from a GraphicFlashEffect on the grade text, or null when
            // the text has none.
            var flashEffect = txtGrade.GetComponent<Components.Effects.GraphicFlashEffect>();
            if (flashEffect != null)
                return flashEffect.Flash();
            return null;
        }

        Tween PlayExpTip()
        {
            // Returns null when the tip text has no FadeInOutEffect.
            var tipEffect = txtExpTip.GetComponent<Components.Effects.FadeInOutEffect>();
            if (tipEffect == null) return null;

            return tipEffect.FadeInOut(expTipWaitDuration);
        }

        private void PlayAddExpSfx()
        {
            // When there is no audio manager, the sound is simply skipped.
            if (AudioSourceMgr.instance() != null)
                AudioSourceMgr.instance().playAddExp();
        }

        private void PlayUpgradeSfx()
        {
            if (AudioSourceMgr.instance() != null)
                AudioSourceMgr.instance().playUpgrade();
        }

        public void Reset()
        {
            if (txtExpTip.text != null)
                txtExpTip.text = "";
        }

        public void SetIsBattle(bool isBattle)
        {

        }
    }
}
