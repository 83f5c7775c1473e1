using UnityEngine;

namespace Components.ReconnectionCheck.NewUI
{
    /// <summary>
    /// Shows the won or the lost background of a balance panel.
    /// </summary>
    public class BackgroundUpdater : MonoBehaviour
    {
        [SerializeField]
        private GameObject wonBackground;

        [SerializeField]
        private GameObject lostBackground;

        public void UpdateBackground(bool isWon)
        {
            if (wonBackground != null)
                wonBackground.SetActive(isWon);
            if (lostBackground != null)
                lostBackground.SetActive(!isWon);
        }
    }
}
