/*
 * Shows one honor's name, description and remaining time. It hides the row once the expire time
 * has passed on the server clock.
 */
using Components.UI;
using Components.UserStoreInfo;
using Nornerio.Bamboo.Prop.Data.Stored;
using UserItemSeed = Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using ViewComponents.Runtime.Script.Ext;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Honor
{
    public class HonorInfoView : MonoBehaviour
    {
        [SerializeField] private Text textName;
        [SerializeField] private FlagView vDesc;
        [SerializeField] private Text textTimeout;

        public void ShowHonor(UserItem honor)
        {
            var seed = honor.Seed as UserItemSeed.UserHonorItemSeed;
            var timeLeft = honor.GetExpireTime() - App.database.NowMsInPropSvr;

            // Only a strictly negative remainder hides the row, so an honor that expires exactly
            // now is still shown.
            if (timeLeft < 0)
            {
                gameObject.SetActive(false);
                return;
            }
            
            gameObject.SetActive(true);
            textName.text = seed.Name;
            vDesc.Show(seed.Desc);
            textTimeout.text = TimeUtility.ToTimeString(timeLeft, 2);
        }
    }
}
