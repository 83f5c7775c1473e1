/*
 * Shows the chong guan multiplier on the model's seat and hides that seat again after showTime
 * through a DOTween sequence.
 */
using DG.Tweening;
using Mahjong;
using NCMJ.Model;
using UnityEngine;
using UnityEngine.UI;

namespace NCMJ.View
{
  [PrettyLog.Provider("3DNCMJ", "score view", "red", "white")]
  public class ChongGuanView : Components.ModelingViewInTime<ChongGuanModel>
  {
    [SerializeField]
    private Text[] chongguanTexts;
    [SerializeField]
    private GameObject[] seats;
    [SerializeField]
    private float showTime;

    [TestModel("模型")]
    public ChongGuanModel ChongGuanModel;

    protected override void UpdateModel(ChongGuanModel model, ref float timeTaken)
    {
      // A zero or negative multiplier shows nothing.
      if (model.chongGuanBeiShu <= 0) {
        return;
      }

      // The seat enum value indexes both arrays, so their order must follow that enum.
      var seatIndex = (int)model.seat;

      chongguanTexts[seatIndex].text = model.chongGuanBeiShu.ToString();
      seats[(int)model.seat].gameObject.SetActive(true);

      Sequence seq = DOTween.Sequence();
      // Each update starts its own hide timer, independent of earlier ones for the same seat.
      seq.AppendInterval(showTime)
        .AppendCallback(() => { seats[(int)model.seat].gameObject.SetActive(false); });
    }
  }
}
