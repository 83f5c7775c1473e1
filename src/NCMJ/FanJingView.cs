/*
 * Drives the reveal of the jing tiles from a FanJingModel. UpdateModel routes by operation: Hide
 * deactivates the object, history models flip the upper jing tile at once and recolour the south
 * hand, and Show builds one DOTween sequence. That sequence walks a highlight over the wall, lifts
 * and displays the upper and lower jing tiles, feeds JingBalanceView, and then returns both tiles.
 * Seize recolours the hand and runs a timed effect coroutine. Wall tiles are read from the end of
 * TileManager's tile list in pairs, so selectIndex counts stacks from the end.
 */
using DG.Tweening;
using Mahjong;
using NCMJ.Audio;
using NCMJ.Model;
using NCMJ.View;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NCMJ
{
  /// <summary>
  /// 麻将翻精视图
  /// </summary>
  [PrettyLog.Provider("3DNCMJ", "score view", "red", "white")]
  public class FanJingView : Components.ModelingViewInTime<FanJingModel>
  {
    /// <summary>
    /// Delay before each highlight step of the wall walk and before the reveal begins.
    /// </summary>
    [Tooltip("时间单位")]
    [SerializeField]
    private float interval = 0.1f;
    /// <summary>
    /// Back material put on the stack the walk currently highlights.
    /// </summary>
    [Tooltip("变色背面")]
    [SerializeField]
    private Material colorBackMaterial;
    /// <summary>
    /// Face material given to south hand tiles matching either jing code.
    /// </summary>
    [Tooltip("精 正面 变色")]
    [SerializeField]
    private Material jingMaterial;

    /// <summary>
    /// Durations in seconds for each upper jing phase; in each phase the move and the rotation run
    /// together.
    /// </summary>
    [Header("摸精")]
    [Tooltip("翻出上精")]
    public float tFanShangJing = .5f;
    [Tooltip("翻出上精")]
    public float tFlyShangJing = .3f;
    [Tooltip("展示上精")]
    public float tShowShangJing = .5f;
    [Tooltip("放回上精")]
    public float tReturnShangJing = .3f;

    [Tooltip("翻出下精")]
    public float tFanXiaJing = .5f;
    [Tooltip("翻出上精")]
    public float tFlyXiaJing = .3f;
    [Tooltip("展示下精")]
    public float tShowXiaJing = .5f;
    /// <summary>
    /// Pause after the balance view is updated, before the lower jing effect hides and the tiles
    /// return.
    /// </summary>
    [Tooltip("结算下精")]
    public float tWaitXiaJingBalance = 3f;
    /// <summary>
    /// Duration of the final move back, used for both tiles.
    /// </summary>
    [Tooltip("精牌归位")]
    public float tReturnJing = .5f;

    /// <summary>
    /// Added to the upper jing's wall position to get the lift point; the lower jing lifts to the
    /// same point.
    /// </summary>
    [Tooltip("翻牌偏移")]
    public Vector3 posFanJingOffset;
    [Tooltip("翻牌偏移")]
    public Vector3 RotFanJing;
    /// <summary>
    /// One effect object reused for both tiles, so it is repositioned before each lift and hidden
    /// after each fly.
    /// </summary>
    [Tooltip("翻牌特效")]
    public GameObject goFanPai;
    [Tooltip("展示位置")]
    public Transform tfShow;
    [Tooltip("上精特效")]
    public GameObject goShangJing;
    [Tooltip("下精特效")]
    public GameObject goXiaJing;

    /// <summary>
    /// Receives model.XiaJingBalanceModel midway through the Show sequence.
    /// </summary>
    [Tooltip("结算视图")]
    public JingBalanceView xiaJingBalance;
    [Header("抓精")]
    [SerializeField]
    [Tooltip("抓到精时的特效")]
    private GameObject seizeJingFx;
    /// <summary>
    /// Seconds the seize effect stays visible; Seize also reports this as timeTaken.
    /// </summary>
    [SerializeField]
    [Tooltip("精特效显示时间")]
    private float seizeJingShowTime = 2f;

    [TestModel("模型")]
    public FanJingModel FanJingModel;

    protected override void UpdateModel(FanJingModel model, ref float timeTaken)
    {
      // Hide returns before the object is activated and reports no time.
      if (model.op == FanJingModel.Operation.Hide) {
        Hide();
        timeTaken = 0f;
        return;
      }

      // History playback reproduces only the end state, with no tweens, so it takes no time.
      if (model.isHistory) {
        ImmediateFanJing(model);
        UpdatePlayerHandCards(model);

        timeTaken = 0;
        return;
      }

      gameObject.SetActive(true);

      Sequence seq = DOTween.Sequence();
      switch (model.op) {
        case FanJingModel.Operation.Show:
          AnimateFanJing(model, seq);
          // The callback is appended last, so it runs only after every reveal step has finished.
          seq.AppendCallback(() => {
            if (model.callBack != null) {
              model.callBack();
            }
          });

          // Reported time is the base default, not the length of the built sequence.
          timeTaken = _defaultTimeTaken;
          break;
        case FanJingModel.Operation.Seize:
          // Seize leaves the wall alone and only recolours the hand before the timed effect.
          UpdatePlayerHandCards(model);
          StartCoroutine(PlaySeizeJingFxCo(seizeJingShowTime));
          timeTaken = seizeJingShowTime;
          break;
      }
    }

    public void Show()
    {
      gameObject.SetActive(true);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
    }

    /// <summary>
    /// Matches south hand tiles against both the main and the secondary jing code; nothing here
    /// restores their old faces.
    /// </summary>
    private void UpdatePlayerHandCards(FanJingModel model)
    {
      int[] jingArr = new int[] { model.zhengJing, model.fuJing };
      TileManager.Instance.Hands[WindDirection.South].FindTilesByCode(jingArr).ForEach(x =>
      {
        x.SetMaterial(jingMaterial, Tile.MaterialSlots.Face | Tile.MaterialSlots.FaceBorder, true);
      });
    }

    private void AnimateFanJing(FanJingModel model, Sequence seq)
    {
      List<Tile> tiles = TileManager.Instance.GetTiles();
      int beforeIndex = -1;
      // The back material of the second-last tile is captured before any highlight, so highlighted
      // stacks can be restored to it.
      Material normalBackMat = tiles[tiles.Count - 2].GetMaterial(Tile.MaterialSlots.Back);
      // With selectIndex 3 and 100 tiles, the walk highlights indices 98, 96 and 94 in turn.
      for (int i = 1; i <= model.selectIndex; i++) {
        seq.AppendInterval(interval);
        // A fresh local on each pass, so each callback keeps its own index.
        int currentIndex = tiles.Count - (i * 2);
        seq.AppendCallback(() =>
        {
          tiles[currentIndex].SetMaterial(colorBackMaterial, Tile.MaterialSlots.Back, true);

          // beforeIndex is shared by all callbacks, so each step restores the stack highlighted
          // before it.
          if (beforeIndex != -1) {
            tiles[beforeIndex].SetMaterial(normalBackMat, Tile.MaterialSlots.Back, true);
          }

          beforeIndex = currentIndex;
        });
      }

      seq.AppendInterval(interval);
      // The last highlighted index is the upper jing and the next entry is the lower jing, e.g. 94
      // and 95 in the example above.
      int shangJingIndex = tiles.Count - model.selectIndex * 2;
      Tile shangJing = tiles[shangJingIndex];
      Tile xiaJing = tiles[shangJingIndex + 1];
      // Codes are assigned while the sequence is built, before any tween runs.
      shangJing.Code = model.zhengJing;
      xiaJing.Code = model.XiaZhengJing;
      Vector3 shangJingOldPos = shangJing.transform.position;
      Vector3 xiaJingOldPos = xiaJing.transform.position;
      Quaternion shangRot = shangJing.transform.rotation;
      Quaternion xiaRot = xiaJing.transform.rotation;
      Vector3 fanShangPos = shangJingOldPos + posFanJingOffset;
      Quaternion fanShangRot = Quaternion.Euler(RotFanJing);
      Vector3 flyShangPos = tfShow.position;
      Quaternion flyShangRot = tfShow.rotation;
      // Target is the stack two entries earlier, raised by one tile height and flipped 180 degrees
      // on x, so the upper jing comes to rest on top of that stack.
      Vector3 returnShangPos = tiles[shangJingIndex - 2].transform.position + new Vector3(0, shangJing.TileSize.y, 0);
      Vector3 returnShangRot = shangRot.eulerAngles + new Vector3(-180, 0, 0);

      seq.AppendCallback(() =>
        {
          shangJing.SetMaterial(normalBackMat, Tile.MaterialSlots.Back, true);
        })
        .AppendInterval(interval)
        .AppendCallback(() =>
        {
          ShowFanPaiEffect(shangJingOldPos);
        })
        .Append(shangJing.transform.DOMove(fanShangPos, tFanShangJing))
        .Join(shangJing.transform.DORotateQuaternion(fanShangRot, tFanShangJing))
        .Append(shangJing.transform.DOMove(flyShangPos, tFlyShangJing))
        .Join(shangJing.transform.DORotateQuaternion(flyShangRot, tFlyShangJing))
        .AppendCallback(() =>
        {
          goFanPai.SetActive(false);
        })
        .AppendCallback(() =>
        {
          goShangJing.SetActive(true);
        })
        .AppendCallback(() =>
        {
            // 更新玩家手牌
            UpdatePlayerHandCards(model);
        })
        .AppendInterval(tShowShangJing)
        .AppendCallback(() =>
        {
          goShangJing.SetActive(false);
        })
        .Append(shangJing.transform.DOMove(returnShangPos, tReturnShangJing))
        .Join(shangJing.transform.DORotate(returnShangRot, tReturnShangJing))
        .AppendCallback(() =>
        {
          // The lower jing repeats the lift and fly using the upper jing's lift point and the same
          // show transform.
          ShowFanPaiEffect(xiaJingOldPos);
        })
        .Append(xiaJing.transform.DOMove(fanShangPos, tFanXiaJing))
        .Join(xiaJing.transform.DORotateQuaternion(fanShangRot, tFanXiaJing))
        .Append(xiaJing.transform.DOMove(flyShangPos, tFlyXiaJing))
        .Join(xiaJing.transform.DORotateQuaternion(flyShangRot, tFlyXiaJing))
        .AppendCallback(() =>
        {
          goFanPai.SetActive(false);
        })
        .AppendCallback(() =>
        {
          goXiaJing.SetActive(true);
        })
        .AppendInterval(tShowXiaJing)
        .AppendCallback(() =>
        {
          xiaJingBalance.UpdateModel(model.XiaJingBalanceModel);
        })
        .AppendInterval(tWaitXiaJingBalance)
        .AppendCallback(() =>
        {
          goXiaJing.SetActive(false);
        })
        .Append(xiaJing.transform.DOMove(xiaJingOldPos, tReturnJing))
        .Join(xiaJing.transform.DORotateQuaternion(xiaRot, tReturnJing))
        .Append(shangJing.transform.DOMove(shangJingOldPos, tReturnJing));
    }

    /// <summary>
    /// 立即翻开精牌（显示用时）
    /// </summary>
    /// <param name="model"></param>
    private void ImmediateFanJing(FanJingModel model)
    {
      List<Tile> tiles = TileManager.Instance.GetTiles();
      // Uses the same index as the animated path but flips only the upper jing, by -180 degrees on
      // x; the lower jing and the wall backs are untouched.
      Tile tile = tiles[tiles.Count - model.selectIndex * 2];

      var shangEuler = tile.transform.rotation.eulerAngles + new Vector3(-180, 0, 0);
      tile.transform.rotation = Quaternion.Euler(shangEuler);
      tile.Code = model.zhengJing;
    }

    private void ShowFanPaiEffect(Vector3 targetPos)
    {
      goFanPai.transform.position = targetPos;
      goFanPai.SetActive(true);
    }

    private IEnumerator PlaySeizeJingFxCo(float showTime)
    {
      seizeJingFx.SetActive(true);

      // Sound is skipped when no audio manager instance exists, but the effect still shows for
      // showTime.
      if (NCMJAudioSourceManager.Instance != null) {
        NCMJAudioSourceManager.Instance.PlayGetJingSfx();
      }

      yield return new WaitForSeconds(showTime);
      seizeJingFx.SetActive(false);
    }
  }
}
