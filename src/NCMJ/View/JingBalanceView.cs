/*
 * Plays the per-seat jing settlement panel from a JingBalanceModel. UpdateModel builds one master
 * sequence: the panel's in animation, then a hold, then the out animation ending in OnClose. Each
 * seat's reveal and, for a lower jing balance, the reveal of players' lower jing tiles are joined
 * to the hold, so they start together once the in animation ends. Seat arrays are indexed by
 * TSeatType values, so every serialized array must follow that order and be at least as long as
 * seats.
 */
using DG.Tweening;
using GameBase;
using Mahjong;
using NCMJ.Audio;
using NCMJ.Model;
using System.Collections.Generic;
using UnityEngine;

namespace NCMJ.View
{
  public class JingBalanceView : Components.ModelingViewInTime<JingBalanceModel>
  {
    [SerializeField]
    private float showTime = 3.5f;
    [SerializeField]
    private float additionalXiaJingShowTime = 1f;
    [SerializeField]
    private Components.UIAnimation.UIAnimationInOutPlaylist viewAnim;

    [SerializeField]
    private DigitSprite[] numMoneyChanges;
    [SerializeField]
    private Components.UI.SpriteNumber[] spriteNumbers;
    [SerializeField]
    private GameObject[] moneyIcons;
    [SerializeField]
    private DigitSprite[] chongguanCounts;
    [SerializeField]
    private GameObject[] baWangs;

    [SerializeField]
    private Components.UIAnimation.UIAnimationPlaylist[] seats;

    [SerializeField]
    private float tJingCountFadeOutDelay;
    [SerializeField]
    private float tJingCountFadeOut;
    [SerializeField]
    private float tJingMoneyFadeInDelay;
    [SerializeField]
    private float tJingMoneyFadeIn;
    [SerializeField]
    private float tJingMoneyAdd;

    [Tooltip("下精 正面 变色")]
    [SerializeField]
    private Material jingMaterial;

    [TestModel("模型")]
    public JingBalanceModel BalanceModel;

    protected override void UpdateModel(JingBalanceModel model, ref float timeTaken)
    {
      // History models skip the panel entirely.
      if (model.isHistory) {
        return;
      }

      viewAnim.gameObject.SetActive(true);
      ClearData();
      // e.g. showTime 3.5 plus 1 gives 4.5 seconds for a lower jing balance.
      var aniDuration = showTime;
      if (model.isXiaJingBalance) {
        aniDuration += additionalXiaJingShowTime;
      }

      var seq = DOTween.Sequence();

      var animation = viewAnim.PlayIn();
      seq.Append(animation.tween);

      // The hold is the total minus the in animation, so the out animation begins at aniDuration;
      // with 4.5 and a 0.5 in animation the hold lasts 4 seconds.
      var lastSeq = DOTween.Sequence()
        .AppendInterval(aniDuration - animation.duration)
        .Append(viewAnim.PlayOut().tween)
        .AppendCallback(OnClose);
      seq.Append(lastSeq);

      for (int i = 0; i < seats.Length; i++) {
        // Money display is zeroed and scaled to nothing so each seat can scale it in later.
        numMoneyChanges[i].transform.parent.localScale = Vector3.zero;
        numMoneyChanges[i].Value = 0;
        moneyIcons[i].SetActive(false);

        var seatAnim = PlayShow(model, (TSeatType)i);
        // Join places each seat reveal at the start of the hold.
        seq.Join(seatAnim);
      }

      if (model.isXiaJingBalance) {
        var xiajingAnim = PlayShowXiaJingTile(model.playerXiaJingCodes);
        seq.Join(xiajingAnim);
      }

      timeTaken = aniDuration;
    }

    private Tween PlayShow(JingBalanceModel model, TSeatType seat)
    {
      // Shows the seat and fills its data, plays its animation, then shrinks the jing count to
      // half while the money figure scales in after its own delay and counts.
      var pb = model.jingBalances[(int)seat];
      var seatRoot = seats[(int)seat];
      var showSeq = DOTween.Sequence()
        .AppendCallback(() =>
        {
          seatRoot.gameObject.SetActive(true);

          // 各家数据
          UpdateJingData(pb, seat);
        })
        .Append(seatRoot.Play().tween)
        .AppendInterval(tJingCountFadeOutDelay)
        .Append(spriteNumbers[(int)seat].transform.parent.DOScale(0.5f, tJingCountFadeOut))
        .Join(DOTween.Sequence()
          .AppendInterval(tJingMoneyFadeInDelay)
          .AppendCallback(() =>
          {
            // The money icon appears only for lower jing balances.
            moneyIcons[(int)seat].SetActive(model.isXiaJingBalance);
          })
          .Append(numMoneyChanges[(int)seat].transform.parent.DOScale(1, tJingMoneyFadeIn))
          .Append(PlaySingleValueChange(pb.changingValue, (int)seat))
        );

      return showSeq;
    }

    private void UpdateJingData(PlayerJingBalance pb, TSeatType seat)
    {
      baWangs[(int)seat].SetActive(pb.isBaWang);
      spriteNumbers[(int)seat].transform.parent.transform.localScale = Vector3.one;
      spriteNumbers[(int)seat].SetNumber(pb.jingCount);
      // 显示翻倍数（PC才有翻倍数）
      if (chongguanCounts[(int)seat] != null) {
        chongguanCounts[(int)seat].Value = pb.chongGuanCount;
        chongguanCounts[(int)seat].transform.parent.gameObject.SetActive(pb.chongGuanCount > 0);
      }

      // 播放音效
      if (seat == TSeatType.South && NCMJAudioSourceManager.Instance != null) {
        if (pb.jingCount > 0) {
          NCMJAudioSourceManager.Instance.PlayHaveXiaJingSfx();
        } else {
          NCMJAudioSourceManager.Instance.PlayMissXiaJingClip();
        }
      }
    }

    private Tween PlaySingleValueChange(int changingValue, int seatIndex)
    {
      DigitSprite numMoneyChange = numMoneyChanges[seatIndex];
      // 播放动画
      Color2 col = changingValue > 0 ? UIUtility.PositiveColor : UIUtility.NegativeColor;

      // 不需要走马灯了
      if (seatIndex != 0 || changingValue <= 0) {
        UIUtility.SetNumberColor2(numMoneyChange, col);
        numMoneyChange.Value = changingValue;
        return null;
      }

      var adderSeq = DOTween.Sequence();
      if (changingValue != 0) {
        adderSeq.AppendCallback(() =>
        {
          // Tick sound runs only while the count animates and is switched off after it.
          UIUtility.ToggleMoneyTickSfx(numMoneyChange, true);
        });
      }
      adderSeq.Append(UIUtility.PlayNumberAnimationByTicks(numMoneyChange, changingValue, col,
            increment: 0.01f,
            duration: tJingMoneyAdd).tween);
      if (changingValue != 0) {
        adderSeq.AppendCallback(() =>
       {
         UIUtility.ToggleMoneyTickSfx(numMoneyChange, false);
       });
      }

      return adderSeq;
    }

    private Tween PlayShowXiaJingTile(int[][] xiajingTileCodes)
    {
      List<Tile> xiajingTiles = new List<Tile>();
      int currentRelativeIndex = 0;
      // Hands are paired by position with the code arrays, so xiajingTileCodes needs one entry per
      // hand in Hands.All order; null or empty entries pick nothing.
      foreach (var hand in TileManager.Instance.Hands.All) {
        int[] tileCodes = xiajingTileCodes[currentRelativeIndex];
        if (tileCodes != null && tileCodes.Length > 0) {
          // The south hand picks from ungrouped tiles; the other hands pick sequentially.
          if (hand.localDirection == WindDirection.South) {
            xiajingTiles.AddRange(hand.PickUngroupedTilesByAdjacent(tileCodes));
          } else {
            xiajingTiles.AddRange(hand.PickTilesOtherPlayerSequentially(tileCodes));
          }
        }
        currentRelativeIndex++;
      }

      // Original face materials are saved in xiajingTiles order so they can be restored index by
      // index.
      var matBak = xiajingTiles.ConvertAll<Material>(tag => tag.GetMaterial(Tile.MaterialSlots.Face));
      var showSeq = DOTween.Sequence()
        .AppendCallback(() =>
        {
          xiajingTiles.ForEach(tile =>
          {
            // Tiles are laid down with the jing face, and then every hand is re-arranged to show
            // them.
            tile.Status = TileStatus.Laid;
            tile.SetMaterial(jingMaterial, Tile.MaterialSlots.Face | Tile.MaterialSlots.FaceBorder, true);
          });

          // 重新整理牌
          TileManager.Instance.Hands.All.ForEach(hand => hand.ArrangeTiles(true, 0.1f));
        })
        .AppendInterval(showTime)
        .AppendCallback(() =>
        {
          for (int i = 0; i < xiajingTiles.Count; i++) {
            var tile = xiajingTiles[i];
            tile.Status = TileStatus.Stand;
            tile.SetMaterial(matBak[i], Tile.MaterialSlots.Face | Tile.MaterialSlots.FaceBorder, true);
            // After the restore, tiles outside the south hand get code 0 again.
            if (tile.atWind != WindDirection.South) {
              tile.Code = 0;
            }
          }

          // 重新整理牌
          TileManager.Instance.Hands.All.ForEach(hand => hand.ArrangeTiles(true, 0.1f));
        });

      return showSeq;
    }

    private void OnClose()
    {
      viewAnim.gameObject.SetActive(false);
    }

    private void ClearData()
    {
      // Resets every money figure and hides every seat before a new panel plays.
      numMoneyChanges.ForEach(num => num.Value = 0);
      seats.ForEach(seat => seat.gameObject.SetActive(false));
    }
  }
}
