/*
 * Runs a two-page end-of-round settlement screen from a BalanceModel. UpdateModel stores the model
 * and opens page one, a per-player score sheet whose rows animate in a staggered DOTween sequence
 * alongside avatar win or lose clips and joker icons. Closing page one fades it out, turns off the
 * avatar cameras and opens page two, which animates each seat's money change and the tax. Each
 * page starts an auto-close coroutine and a coroutine that keeps its close button disabled for
 * _forceWaitTime. Every transition first kills the running tween and stops both coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Common;
using Common.Card;
using Components;
using Components.Attributes;
using Components.Avatar;
using Components.UI.VersusScreen;
using FungusPlus;
using GameBase;
using Cheers;
using CheersTestScript;


namespace NCGZ.View {
public class BalanceView : ModelingViewInTime<BalanceModel> {
  [SerializeField]
  Components.Effects.FadeInOutEffect _view;
  [SerializeField]
  Components.Effects.FadeInOutEffect _view2;

  [SerializeField]
  AudioSource _numTickSource;

  [Header("多少秒后自动关闭")]
  [SerializeField]
  float _autoCloseTime = 10.0f;

  [Header("必须等待多少秒后才能点击继续")]
  [SerializeField]
  float _forceWaitTime;

  [Header("数字颜色")]
  [SerializeField]
  Color2 _positiveColor;
  [SerializeField]
  Color2 _negativeColor;

  [Header("结算1节点绑定和设置")]
  [SerializeField]
  Button _btnClose1;
  [SerializeField]
  GameObject _goCloseTip1;
  [AllowNone]
  [SerializeField]
  VersusScreenRenderer _avatarRenderer;
  [SerializeField]
  RenderTexture[] _avatarTextures;
  [SerializeField]
  BalanceRow[] _rows;
  [SerializeField]
  Sprite _selfRowBg;
  [SerializeField]
  Sprite _otherRowBg;

  [Header("结算2节点绑定和设置")]
  [SerializeField]
  VersusInfo[] _infos;
  [SerializeField]
  DigitSprite[] _moneyChanges;
  [SerializeField]
  DigitSprite _numTax;
  [SerializeField]
  Button _btnClose2;
  [SerializeField]
  GameObject _goCloseTip2;

  [SerializeField]
  Texture2D _smallPokerAtlas;
  /// <summary>
  /// Created on the first PlayJokersAnim call from _smallPokerAtlas and reused after that.
  /// </summary>
  SmallCardCreator _smallCardCreator = null;

  [System.Serializable]
  public class BalanceRow {
    public Image background;
    public VersusPiece avatar;
    public VersusInfo info;
    public DigitSprite tableScore;
    public DigitSprite gradeScore;
    public DigitSprite dunScore;
    public DigitSprite jokerScore;
    public Transform jokerPool;
    public DigitSprite totalScore;

    /// <summary>
    /// Zeroes every number and destroys the joker icons left from the previous display.
    /// </summary>
    public void Reset() {
      tableScore.Value = 0;
      gradeScore.Value = 0;
      dunScore.Value = 0;
      jokerScore.Value = 0;
      totalScore.Value = 0;
      jokerPool.DestroyChildren();
    }
  }

  BalanceModel _model;

  protected override void UpdateModel(BalanceModel model, ref float timeTaken) {
    _model = model;
    // Reports twice the forced wait to the base class as the time this update takes.
    timeTaken = _forceWaitTime * 2;
    ShowView1();
  }

  /// <summary>
  /// Runs after page two has faded out, so the next display starts from blank rows, money changes
  /// and tax.
  /// </summary>
  private void ResetView() {
    foreach (var row in _rows) {
      row.Reset();
    }
    foreach (var item in _moneyChanges) {
      item.ClearValue();
    }
    _numTax.ClearValue();
  }

  /* balance 1 */
  DG.Tweening.Tween _showTween;
  Coroutine _autoCloseCoroutine;
  Coroutine _forceWaitCoroutine;
  /// <summary>
  /// The score sheet is appended rather than joined, so it animates only after the fade-in ends.
  /// Both coroutines start right away, so the auto-close countdown includes the fade and the number
  /// animations.
  /// </summary>
  private void ShowView1() {
    ResetTweenAndCoroutine();
    _showTween = DOTween.Sequence()
      .Append(_view.FadeIn())
      .Append(UpdateScoreSheet(_model.playerList));
    _autoCloseCoroutine = StartCoroutine(CoAutoCloseView1());
    _forceWaitCoroutine = StartCoroutine(CoForceWait1());
  }

  /// <summary>
  /// Fills min(_rows.Length, players.Length) rows. Each row's animation is its own sub-sequence,
  /// delayed by index * 0.4 s and joined to the outer one, so rows start in a cascade: with three
  /// players they begin at 0, 0.4 and 0.8 s. Within a row the table score starts first and the
  /// other numbers join with a 0.1 s delay.
  /// </summary>
  DG.Tweening.Tween UpdateScoreSheet(BalanceModel.Player[] players) {
    var tween = DOTween.Sequence();
    for (int index = 0; index < _rows.Length; index++) {
      if (index >= players.Length) { break; }
      var player = players[index];
      var seat = player.seat;
      var row = _rows[index];
      row.Reset();
      row.background.sprite = seat == TSeatType.Self ? _selfRowBg : _otherRowBg;
      row.avatar.AvatarTexture = GetAvatarTexture(seat);
      row.avatar.SetDecorations(VersusDecorations.None);
      if (_avatarRenderer != null) {
        _avatarRenderer.Avatars.SetCameraActive(true, (int)seat);
        // A total score of exactly zero plays the defeat clip.
        PlayCharacterAnim(_avatarRenderer.Avatars.Avatars[(int)seat], players[index].gameData.totalScore > 0);
      }
      row.info.UpdateModel(player.info);
      var data = player.gameData;
      var delta = DOTween.Sequence();
        
      delta.Append(UIUtility.PlayNumberAnimationByTicks(row.tableScore, data.gotScore, GetNumberColor(data.gotScore), null, 0.01f, 0.3f).tween);
      // When the grade score is zero its cell is hidden instead of showing zero.
      if (data.gradeScore != 0) {
        row.gradeScore.gameObject.SetActive(true);
        delta.Join(UIUtility.PlayNumberAnimationByTicks(row.gradeScore, data.gradeScore,
              GetNumberColor(data.gradeScore), null, 0.01f, 0.3f).tween.SetDelay(0.1f));   
      } else {
        row.gradeScore.gameObject.SetActive(false);
      }
      delta.Join(UIUtility.PlayNumberAnimationByTicks(row.dunScore, data.dunScore, GetNumberColor(data.dunScore), null, 0.01f, 0.3f).tween.SetDelay(0.1f))
        .Join(UIUtility.PlayNumberAnimationByTicks(row.jokerScore, data.jokerScore, GetNumberColor(data.jokerScore), null, 0.01f, 0.3f).tween.SetDelay(0.1f))
        .Join(PlayJokersAnim(data, row).SetDelay(0.1f))
        .Join(UIUtility.PlayNumberAnimationByTicks(row.totalScore, data.totalScore, GetNumberColor(data.totalScore), null, 0.01f, 0.3f).tween.SetDelay(0.1f));

      tween.Join(delta.SetDelay(index * 0.4f));
      PlayJokersAnim(data, row);
    }
    // The tick sound runs from the start of the whole sheet to its completion. Without an audio
    // manager no callbacks are attached.
    if (PokerAudioManager<NCGZAudioManager>.Instance != null) {
      tween.OnStart(() => {
        PokerAudioManager<NCGZAudioManager>.Instance.ToggleMoneyChangeSfx(_numTickSource, true);
      })
      .OnComplete(() => {
        PokerAudioManager<NCGZAudioManager>.Instance.ToggleMoneyChangeSfx(_numTickSource, false);
      });
    }
    return tween;
  }

  /// <summary>
  /// Textures are indexed by seat, and a seat outside the array gets null.
  /// </summary>
  private RenderTexture GetAvatarTexture(TSeatType seat) {
    if ((int)seat < 0 || (int)seat >= _avatarTextures.Length) {
      return null;
    }
    return _avatarTextures[(int)seat];
  }

  /// <summary>
  /// The avatar is snapped to a seated pose first, so the seated victory or defeat clip plays from
  /// that pose.
  /// </summary>
  private void PlayCharacterAnim(AvatarPlayer avatar, bool isWin) {
    if (avatar != null) {
      avatar.anim.GotoSitDownQuickly();
      if (isWin) {
        avatar.PlayGeneralVictory(isSitDown:true);
      } else {
        avatar.PlayGeneralDefeat(isSitDown:true);
      }
    }
  }

  /// <summary>
  /// Lays out joker icons anchored to the right edge of the pool. There are max(2, jokerCount)
  /// slots, alternating Joker1 and Joker2, each shifted left by half a sprite width so they
  /// overlap, and slots beyond jokerCount are tinted grey. With jokerCount 3 the icons sit at 0,
  /// -w/2 and -w. With 0 or 1 there are still two slots, greyed from the first or the second. The
  /// icons are built at once and no tween is returned.
  /// </summary>
  private Tween PlayJokersAnim(PlayerGameData data, BalanceRow row) {
    if (_smallCardCreator == null) {
      _smallCardCreator = new SmallCardCreator(_smallPokerAtlas);
    }
    row.jokerPool.DestroyChildren();
    var spriteSize = _smallCardCreator.GetSpriteSize().x;
    var slotCount = Mathf.Max(2, data.jokerCount);
    for (int i = 0; i < slotCount; i++) {
      var card = i % 2 == 0 ? ChinesePokerAI.TCardNo.Joker1 : ChinesePokerAI.TCardNo.Joker2;
      var rectTransform = _smallCardCreator.CreateSprite(card, row.jokerPool).transform as RectTransform;
      rectTransform.sizeDelta = _smallCardCreator.GetSpriteSize();
      rectTransform.pivot = new Vector2(1, 0.5f);
      rectTransform.anchorMin = new Vector2(1, 0.5f);
      rectTransform.anchorMax = new Vector2(1, 0.5f);
      rectTransform.anchoredPosition = new Vector2(i * -spriteSize * 0.5f, 0);
      if (i >= data.jokerCount) {
        rectTransform.GetComponent<Image>().color = Color.grey;
      }
      // Each new icon moves to the front of the sibling list and is drawn behind the earlier ones,
      // so the rightmost icon ends up on top.
      rectTransform.SetAsFirstSibling();
    }
    return null;
  }

  /// <summary>
  /// Page two opens only after the fade-out completes, and the avatar cameras are turned off just
  /// before it opens.
  /// </summary>
  public void CloseView1() {
    ResetTweenAndCoroutine();
    _view.FadeOut().OnComplete(() => {
      ResetAvatars();
      ShowView2();
    });
  }

  IEnumerator CoAutoCloseView1() {
    yield return new WaitForSeconds(_autoCloseTime);
    CloseView1();
  }

  /// <summary>
  /// Keeps the close button disabled and its hint hidden for _forceWaitTime. The auto-close timer
  /// runs independently of this wait.
  /// </summary>
  IEnumerator CoForceWait1() {
    _btnClose1.interactable = false;
    _goCloseTip1.SetActive(false);
    yield return new WaitForSeconds(_forceWaitTime);
    _goCloseTip1.SetActive(true);
    _btnClose1.interactable = true;
  }

  private void ResetAvatars() {
    if (_avatarRenderer != null) {
      _avatarRenderer.Avatars.SetCameraActive(false, -1);
    }
  }

  /* balance 2 */
  private void ShowView2() {
    // The tax animation is joined to the player balance animation, so both run together once the
    // page has faded in.
    ResetTweenAndCoroutine();
    _showTween = DOTween.Sequence()
      .Append(_view2.FadeIn())
      .Append(UpdatePlayersBalance(_model.playerList))
      .Join(UpdateTax(_model.tax));
    _autoCloseCoroutine = StartCoroutine(CoAutoCloseView2());
    _forceWaitCoroutine = StartCoroutine(CoForceWait2());
  }

  /// <summary>
  /// Unlike the score sheet, money widgets and info panels are indexed by seat, so a player's
  /// change lands in that seat's slot whatever the list order. All players' animations are joined
  /// and run in parallel.
  /// </summary>
  DG.Tweening.Tween UpdatePlayersBalance(BalanceModel.Player[] players) {
    var global = DOTween.Sequence();
    foreach (var player in players) {
      var seat = player.seat;
      var info = _infos[(int)seat];
      var change = _moneyChanges[(int)seat];
      change.ClearValue();
      info.UpdateModel(player.info);
      var yield = DOTween.Sequence();
      var numAnim = UIUtility.PlayNumberAnimationByTicks(change, player.changes.moneyChange,
        GetNumberColor(player.changes.moneyChange), null, 0.01f, 2f);
      yield.Append(numAnim.tween)
        .AppendCallback(() => { 
          // Runs only after the number animation, so the info panel keeps its pre-change values
          // while the number counts.
          info.UpdateModel(player.changes); });
      global.Join(yield);
    }
    if (PokerAudioManager<NCGZAudioManager>.Instance != null) {
      global.OnStart(() => {
        PokerAudioManager<NCGZAudioManager>.Instance.ToggleMoneyChangeSfx(_numTickSource, true);
      })
      .OnComplete(() => {
        PokerAudioManager<NCGZAudioManager>.Instance.ToggleMoneyChangeSfx(_numTickSource, false);
      });
    }
    return global;
  }

  DG.Tweening.Tween UpdateTax(long tax) {
    // The counter restarts from zero so the animation counts up from nothing on every display.
    _numTax.Value = 0;
    return UIUtility.PlayNumberAnimationByTicks(_numTax, tax, null, null, 0.01f, 1f).tween;
  }

  /// <summary>
  /// Once the fade-out completes, afterBalance runs before ResetView. It is skipped when the model
  /// or the callback is missing.
  /// </summary>
  public void CloseView2() {
    ResetTweenAndCoroutine();
    _view2.FadeOut().OnComplete(() => {
      if (_model != null && _model.afterBalance != null) {
        _model.afterBalance();
      }
      ResetView();
    });
  }

  IEnumerator CoAutoCloseView2() {
    yield return new WaitForSeconds(_autoCloseTime);
    CloseView2();
  }

  IEnumerator CoForceWait2() {
    _btnClose2.interactable = false;
    _goCloseTip2.SetActive(false);
    yield return new WaitForSeconds(_forceWaitTime);
    _goCloseTip2.SetActive(true);
    _btnClose2.interactable = true;
  }


  /* Misc */
  private void ResetTweenAndCoroutine() {
    // Kill(false) does not fire OnComplete, so the tick sound that OnComplete would stop is
    // switched off here directly.
    if (_showTween != null) {
      if (PokerAudioManager<NCGZAudioManager>.Instance != null) {
        PokerAudioManager<NCGZAudioManager>.Instance.ToggleMoneyChangeSfx(_numTickSource, false);
      }
      _showTween.Kill(false);
      _showTween = null;
    }
    // Stopping the auto-close timer keeps an earlier close from being followed by a second close
    // when the timer runs out.
    if (_autoCloseCoroutine != null) {
      StopCoroutine(_autoCloseCoroutine);
    }
    if (_forceWaitCoroutine != null) {
      StopCoroutine(_forceWaitCoroutine);
    }
  }

  /// <summary>
  /// Zero gets the positive color.
  /// </summary>
  private Color2 GetNumberColor(long value) {
    return value < 0 ? _negativeColor : _positiveColor;
  }


  /* Editor auto binder */
  [ClickMe("自动将节点绑定到Row上")]
  private void AutoBindRows() {
    var cnt = 5;
    var parent = "view/ScoreSheet/{0}{1}";
    _rows = new BalanceRow[cnt];
    for(int i = 0;i < cnt;i++) {
      var row = new BalanceRow();
      var suffix = i + 1;
      row.background = transform.Find(string.Format(parent, "RowBg", suffix)).GetComponent<Image>();
      row.avatar = transform.Find(string.Format(parent, $"Info{suffix}/VersusPiece", suffix)).GetComponent<VersusPiece>();
      row.info = transform.Find(string.Format(parent, "Info", suffix)).GetComponent<VersusInfo>();
      row.tableScore = transform.Find(string.Format(parent, "TableScore", suffix)).GetComponent<DigitSprite>();
      row.gradeScore = transform.Find(string.Format(parent, $"Grade{suffix}/GradeScore", suffix)).GetComponent<DigitSprite>();
      row.dunScore = transform.Find(string.Format(parent, "DunScore", suffix)).GetComponent<DigitSprite>();
      row.jokerScore = transform.Find(string.Format(parent, "JokerScore", suffix)).GetComponent<DigitSprite>();
      row.jokerPool = row.jokerScore.transform.Find("Jokers");
      row.totalScore = transform.Find(string.Format(parent, "TotalScore", suffix)).GetComponent<DigitSprite>();
      _rows[i] = row;
    }
  }

  [TestModel("")]
  public BalanceModel testModel;

}
}
