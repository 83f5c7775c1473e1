/*
 * View for one seat, holding its hand and played card roots plus optional flags. Init hides the
 * player object and each assigned flag. The hand is hidden by shrinking its scale to zero and
 * shown by restoring the saved scale.
 */
using UnityEngine;
using Components.Card;
using Components.Attributes;
using GameBase;
using Fashion;
using Common;
using Components;
using Components.Poker;
using FSL;
using PDK15;

public class RoomPlayer : MonoBehaviour
{
    public CardListSprite HandCardRoot;
    public CardListSprite OutCardRoot;

    #region 头像
	[AllowNone]public GameObject DealerFlag;
	[AllowNone]public ContinuouslyDealerFlag ContiDealerFlag;
	[AllowNone]public GameObject OfflineFlag;
	#endregion

    public void Init()
    {
        gameObject.SetActive(false);

        if (ContiDealerFlag) { 
            ContiDealerFlag.gameObject.SetActive(false);
        }
		if (OfflineFlag) { OfflineFlag.SetActive(false); }

        if (DealerFlag) { DealerFlag.SetActive(false); }
    }

    #region 手牌控制方法
    private Vector3 m_handCardScale;

    /// <summary>
    /// Saves the current scale before setting it to zero. Calling Hide twice saves zero, and
    /// calling Show before any Hide applies the default zero vector, so either way the hand stays
    /// invisible.
    /// </summary>
    public void HideHandCard(bool isAnim)
    {
        m_handCardScale = HandCardRoot.transform.localScale;
        HandCardRoot.transform.localScale = Vector3.zero;
    }

    public void ShowHandCard(bool isAnim)
    {
        HandCardRoot.transform.localScale = m_handCardScale;
    }
    #endregion
}
