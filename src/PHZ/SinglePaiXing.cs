/*
 * Shows one card group of the winning hand, with its card faces and its score. Unused card slots
 * are hidden, and the returned delay tells PaiXingMananger how long to wait.
 */
using UnityEngine;
using System.Collections.Generic;
using Components;
using UnityEngine.UI;

namespace PHZ
{
    public class SinglePaiXing : MonoBehaviour
    {
        public Text CountText;
        public List<Components.Card.CardSpriteBase> CardList;
        void Start()
        {

        }

        void Update()
        {

        }
        public float AddCardNos(TSinglePaiXing data)
        {
            // CardList must hold at least as many slots as the group has cards.
            for (int i = 0; i < data.CardNos.Length; i++)
            {
                CardList[i].Value = (int)data.CardNos[i];
                CardList[i].gameObject.SetActive(true);
                
            }
            // Hides the slots past the group's size, e.g. a 3-card group in 4 slots hides the last
            // one.
            for (int i = data.CardNos.Length; i < CardList.Count;++i)
            {
                CardList[i].gameObject.SetActive(false);
            }

            CountText.text = data.HuXiCount.ToString();
            Animator anim = this.GetComponent<Animator>();
            // With an Animator the group animates and asks for 0.15 s; without one there is no
            // wait.
            if (anim != null)
            {
                anim.SetTrigger("PlayAnimation");
                return 0.15f;
            }
            return 0;
        }

        public void Clear()
        {
            for (int i = 0; i < CardList.Count; i++)
            {
                CardList[i].gameObject.SetActive(false);
            } 
            CountText.text = string.Empty;
        }
    }

}
