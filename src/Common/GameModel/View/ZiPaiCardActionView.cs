/*
 * Plays the sound and a one-second visual effect for a card action at a seat. The effect prefab
 * comes from one of two tables, chosen by the model's game signature and indexed by the action. It
 * is parented under the seat's root and destroyed after one second. Audio is a card sound for
 * plays and an action voice for other actions.
 */
using Common.GameModel.View;
using Components;
using Components.Card;
using GameBase;
using GameModel;
using UnityEngine;

namespace Common.GameModel.View
{
public class ZiPaiCardActionView : ModelingViewInTime<CardActionModel> {

    [ArrayLabel(typeof(CardAction))]
    public OutCardEffect[] prefActionDefault;

    [ArrayLabel(typeof(CardAction))]
    public OutCardEffect[] prefActionBYZP;   // 边远字牌额外效果

    public Transform[] actionRoot;

    protected override void UpdateModel(CardActionModel model, ref float timeTaken)
    {
        if (model.isHistory)
        {
            return;
        }

        // Audio plays before any bounds or null check, so a sound can play even when no effect is
        // shown.
        PlayCardActionAudio(model);

        OutCardEffect[] prefEffects;                     // 所有的特效集合
        // Only the "3DBYZP" game signature uses the second table; every other signature uses the
        // default one.
        if (model.gameSign == "3DBYZP")
        {
            prefEffects = this.prefActionBYZP;
        }
        else
        {
            prefEffects = this.prefActionDefault;
        }

        // Actions or seats beyond the arrays show no effect, e.g. action value 7 with a 5-entry
        // table is dropped.
        if ((int)model.cardAction >= prefEffects.Length || model.viewIdx >= actionRoot.Length)
        {
            return;
        }

        OutCardEffect pref = prefEffects[(int)model.cardAction];   // prefab
        Transform root = actionRoot[model.viewIdx];                // parent
        if (pref == null || root == null)
        {
            return;
        }

        // Parenting with worldPositionStays false keeps the prefab's local placement under the
        // seat root.
        OutCardEffect action = GameObject.Instantiate(pref, Vector3.zero, Quaternion.identity);
        action.transform.SetParent(root, false);
        action.PlayEffect();
        // The effect is destroyed after 1 second, which matches the timeTaken reported below.
        StartCoroutine(
            GameBase.EngineImport.PureCoroutine.Delay(() =>
            {
                GameObject.Destroy(action.gameObject);
            }, 1f));

        // Tells the caller this update takes one second.
        timeTaken = 1;
    }

    private void PlayCardActionAudio(CardActionModel model)
    {
        var regionId = model.regionID;
        var sex = model.sex;
        var cardNo = model.cardNo;
        var cardAction = model.cardAction;
        // A played card uses its card number for the sound; every other action goes through
        // GetAudioType.
        if (cardAction == CardAction.Out)
        {
            PHZAudioSourceMgr.instance().playOutCard(regionId, sex, (int)cardNo);
        }
        else
        {

            string type = GetAudioType(model.cardAction);
            if (type != null)
            {
                PHZAudioSourceMgr.instance().playAction(regionId, sex, type);
            }
        }

    }

    private string GetAudioType(CardAction cardAction)
    {
        // Uses the app's current game signature, not the model's, to choose the name mapping.
        if (AppController.GameSign == "3DBYZP")
        {
            switch (cardAction)
            {
                case CardAction.Chi:
                    return "Chi";
                case CardAction.Bi:
                    return "Bi";
                case CardAction.Peng:
                    return "Peng";
                case CardAction.Wei:
                    return "Wei";
                // This table differs only here: ChouWei maps to "Wei1", where the other table maps
                // it to "Wei"; unlisted actions fall through to null and play no sound.
                case CardAction.ChouWei:
                    return "Wei1";
                case CardAction.Pao:
                    return "Pao";
                case CardAction.Ti:
                    return "Ti";

            }
        }
        else
        {
            switch (cardAction)
            {
                case CardAction.Chi:
                    return "Chi";
                case CardAction.Bi:
                    return "Bi";
                case CardAction.Peng:
                    return "Peng";
                case CardAction.Wei:
                case CardAction.ChouWei:  // 事实上ChouWei是不会发出来的，这里只是以防万一
                    return "Wei";
                case CardAction.Pao:
                    return "Pao";
                case CardAction.Ti:
                    return "Ti";
            }
        }
        return null;

    }
}
}
