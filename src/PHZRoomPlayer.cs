/*
 * Holds one seat's card lists, flags and HuXi counter display, and updates them from game data.
 * UpdateHuXi picks which HuXiCounts sprite to show from the level table. ShowHandCards and
 * ShowPutCards write revealed values into card sprites already in the scene and lay them out
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.Card;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;

public class PHZRoomPlayer : MonoBehaviour
{
    public CardListSprite HandCardRoot;
    public CardListSprite GetCardRoot;
    public ScripCardListSprite PutCardRoot;
    public CardListSprite OutCardRoot;
    public CardListSprite ActionCardRoot;
    public DigitSprite[] HuXiCounts;
    public int CurrentHuXiIndex { get; set; }
    public GameObject GetCardEffect;
    public GameObject DealerFlag;
    public GameObject TurnHitFlag;     // 轮到的提示,头像会显示闪亮
    public GameObject OfflineFlag;     // 离线
    public Transform CountDownRoot;   //圈的位置
    /// <summary>
    /// Ascending thresholds; each index is one level and needs a matching entry in HuXiCounts.
    /// </summary>
    public int[] HuXiLevelUpCount = { 0, 18,30 };

    /// <summary>
    /// Returns the index of the highest threshold not above the total. A total of 10 gives 0, 20
    /// gives 1 (20 &lt; 30 at index 2) and 35 gives 2; a total below the first threshold gives -1.
    /// </summary>
    public int CalcHuXiLevel(int totalHuxi)
    {
        for (var i = 0; i < HuXiLevelUpCount.Length; i++)
        {
            if (totalHuxi < HuXiLevelUpCount[i])
                return i - 1;
        }
        return HuXiLevelUpCount.Length - 1;
    }

    public void UpdateHuXi(int totalHuxi, bool isAnim)
    {
        var level = CalcHuXiLevel(totalHuxi);
        // The shown sprite switches and plays its Big state only when the level changes; the value
        // and the optional Change trigger apply on every call.
        if (level != CurrentHuXiIndex)
        {
            HuXiCounts[CurrentHuXiIndex].gameObject.SetActive(false);
            CurrentHuXiIndex = level;
            HuXiCounts[CurrentHuXiIndex].gameObject.SetActive(true);
            HuXiCounts[CurrentHuXiIndex].GetComponent<Animator>().SetBool("Big", true);
        }
        HuXiCounts[CurrentHuXiIndex].Value = totalHuxi;
        if (isAnim)
        {
            HuXiCounts[CurrentHuXiIndex].GetComponent<Animator>().SetTrigger("Change");
        }
    }

    public void ShowHandCards(IEnumerable<ScripCardType.TScripCardNo> handCardNos)
    {
        var tmpCardList = HandCardRoot.Cards;
        // Values are written by position, so the counts must match exactly or nothing changes.
        if (handCardNos.Count() != tmpCardList.Count)
        {
            DebugWrapper.LogError("set hand cards error: count not match!");
            return;
        }
        var i = 0;
        foreach (var handCardNo in handCardNos)
        {
            tmpCardList[i++].Value = (int)handCardNo;
        }
        // The revealed cards go into a new ScripCardListSprite on the same object. It copies
        // margin, scale, flight time and capacity from PutCardRoot and sorts by ascending point.
        var tmpScripCardListSprite = HandCardRoot.gameObject.AddComponent<ScripCardListSprite>();
        tmpScripCardListSprite.CardMargin = PutCardRoot.CardMargin;
        tmpScripCardListSprite.CardScale = PutCardRoot.CardScale;
        tmpScripCardListSprite.CardFlyTime = PutCardRoot.CardFlyTime;
        tmpScripCardListSprite.SortType = SortType.PointAsc;
        tmpScripCardListSprite.MaxCardCount = PutCardRoot.MaxCardCount;
        CardHelper.ArrangeCards(tmpScripCardListSprite, tmpCardList);
        HandCardRoot.Clear(false);
        tmpScripCardListSprite.UpdateChildrenTransform(false, true);
        // Lays the list out without animation, then places it 260 units below its parent's origin.
        tmpScripCardListSprite.transform.localPosition = new Vector3(0, -260, tmpScripCardListSprite.transform.localPosition.z);
        tmpScripCardListSprite.transform.localRotation = Quaternion.identity;
    }

    public void ShowPutCards(IEnumerable<ScripCardType.TScripCardNo> weiCardNos, IEnumerable<ScripCardType.TScripCardNo> tiCardNos)
    {
        Action<IEnumerable<CardListSprite>, int> action = (scripList, value) =>
        {
            // A group qualifies when all its cards already hold the value or its first card is
            // still 0; the first such group takes the value.
            var tmpList =
                        scripList.FirstOrDefault(
                            cls => cls.Cards.All(c => c.Value == value) || cls.Cards[0].Value == 0); //0 表示战绩，没有真实值
            if (tmpList == null)
            {
                GameBase.TextLog.writeLine(GameBase.TLogType.ltError, "ShowPutCards Error! Can not find cardlist: " + value);
                return;
            }
            tmpList.Cards.ForEach(card => card.Value = value);
        };
        if (weiCardNos != null)
        {
            // Groups are told apart by size: three cards for the wei values and four for the ti
            // values.
            var weiList = PutCardRoot.Cards.Where(cls => cls.CardCount == 3);
            foreach (var weiCardNo in weiCardNos)
            {
                action(weiList, (int)weiCardNo);
            }
        }
        if (tiCardNos != null)
        {
            var tiList = PutCardRoot.Cards.Where(cls => cls.CardCount == 4);
            foreach (var tiCardNo in tiCardNos)
            {
                action(tiList, (int)tiCardNo);
            }
        }
        foreach (var cardSolider in PutCardRoot.Cards)
        {
            foreach (var card in cardSolider.Cards)
            {
                card.transform.localEulerAngles = Vector3.zero;
            }
        }
    }
}
