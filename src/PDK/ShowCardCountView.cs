/*
 * Shows a card-count badge over one seat. reset first clears every seat, and seatNone stops after
 * that. Otherwise the seat's old badge is replaced by a new prefab instance carrying the count
 * text and an animator Multiple value.
 */
using GameBase;
using UnityEngine;
using UnityEngine.UI;
namespace PDK
{
    public class ShowCardCountView : Components.ModelingViewInTime<ShowCardCountModel>
    {
        public Transform[] seatViewRoot;

        [SerializeField] private GameObject CardNumPrefab;

        protected override void UpdateModel(ShowCardCountModel model, ref float timeTaken)
        {
            if(model.reset)
                seatViewRoot.ForEach(r =>{ r.DestroyChildren(); });

            if (model.Seat == TSeatType.seatNone)
                return;
            // Removes this seat's previous badge before adding the new one.
            seatViewRoot[(int) model.Seat].DestroyChildren();

            GameObject cardNum = Instantiate(CardNumPrefab);
            cardNum.transform.SetParent(seatViewRoot[(int)model.Seat], false);
            cardNum.transform.localScale = Vector3.one;
            cardNum.transform.localPosition = Vector3.zero;
            cardNum.SetActive(true);
            cardNum.GetComponentInChildren<Text>().text = model.CardCount.ToString();
            cardNum.GetComponent<Animator>().SetInteger("Multiple", model.Multiple);
        }
    }
}
