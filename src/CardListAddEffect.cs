/*
 * Shows the current effect once the target list holds cards, after a delay of the list's
 * CardFlyTime, and hides it when the list empties. Update polls the card count every frame.
 */
using UnityEngine;
using Components.Card;

public class CardListAddEffect : MonoBehaviour
{
  
  
	public GameObject GetCardEffect;
	public GameObject OutCardEffect;
	public CardListSprite TargetList;

	GameObject m_CurrentEffect;
	void ToggleEffect(GameObject effect)
	{
		if (m_CurrentEffect!=null && m_CurrentEffect.activeSelf)
		{
			m_CurrentEffect.SetActive(false);
		}
		m_CurrentEffect = effect;
		// Switching effects while one is already visible restarts the delay, so the new effect
		// appears only after another fly time.
		if (isShowing && delayTime <= 0)
		{
			delayTime = TargetList.CardFlyTime;
		}
	}

	public void ToggleGetCardEffect()
	{
		ToggleEffect(GetCardEffect);
	}

	public void ToggleOutCardEffect()
	{
		ToggleEffect(OutCardEffect);
	}

	float delayTime;
	bool isShowing;
	void Update()
	{
		if (isShowing)
		{
			if (TargetList.CardCount == 0)
			{
				m_CurrentEffect.gameObject.SetActive(false);
				isShowing = false;
			}
			else
			{
				if (delayTime > 0)
				{
					delayTime -= Time.deltaTime;
					if (delayTime < 0)
					{
						m_CurrentEffect.gameObject.SetActive(true);
					}
				}
			}
		}
		else if (TargetList.CardCount > 0)
		{
			delayTime = TargetList.CardFlyTime;
			isShowing = true;
		}
	}
}
