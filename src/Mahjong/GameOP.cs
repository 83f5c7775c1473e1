/*
 * Holds the start group, the roll-dice button and the operation bar. It exposes the bar to callers
 * and switches the other two on or off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong
{
    public class GameOP : MonoBehaviour
    {
        [SerializeField]
        private Button btnRollDice;

        [SerializeField]
        private GameObject _startGroup;

        [SerializeField]
        private MahjongOpBar _opBar;
        public MahjongOpBar OpBar
        {
            get { return _opBar; }
        }

        private void Awake()
        {
            InitComponents();
        }

        protected virtual void InitComponents()
        {
            // On wake the start group is shown, and the roll button stays hidden until ToggleRoll
            // enables it.
            _startGroup.SetActive(true);
            ToggleComp(btnRollDice, false);
        }

        public void StartGame()
        {
        }

        public void RollDice()
        {
        }

        public void ToggleStartGroup(bool isOn)
        {
            _startGroup.gameObject.SetActive(isOn);
        }

        public void ToggleRoll(bool canRoll)
        {
            ToggleComp(btnRollDice, canRoll);
        }

        /// <summary>
        /// Switches the whole GameObject that carries the component, not just the component.
        /// </summary>
        protected void ToggleComp(Component target, bool isOn)
        {
            target.gameObject.SetActive(isOn);
        }
    }
}
