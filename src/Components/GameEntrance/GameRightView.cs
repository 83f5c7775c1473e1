/*
 * Fills name slots with the friendly names of the given rights, shows an extra object when rights
 * outnumber slots, plays the show animation and sound, then waits a set time so awaiting callers
 * resume after the display.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using Components.AnimationTool;
using Components.UI;
using Nornerio.Bamboo.Hyperlink.Types;
using UnityEngine;
using ViewComponents.Async;

namespace Components.GameEntrance
{
    public class GameRightView : MonoBehaviour
    {
        [SerializeField] private AudioClip audioClip;
        [SerializeField] private FlagView[] vNames;
        [SerializeField] private float time = 3.5f;
        [SerializeField] private GameObject goOther;
        [SerializeField] private Animator animator;
        
        public async Task UpdateView(IReadOnlyList<GameHyperlink> rights)
        {
            gameObject.SetActive(true);
            for (int i = 0; i < vNames.Length; i++)
            {
                // Slots beyond the rights count get null; e.g. 3 slots and 5 rights fill all three
                // and turn goOther on.
                string name = i < rights.Count ? rights[i].ToFriendlyName() : null;
                vNames[i].Show(name);
            }
            goOther.SetActive(rights.Count > vNames.Length);
            animator.SetTrigger(AnimatorHash.Show);
            App.audioPlayer.PlayOneShot(audioClip);
            await new WaitForSeconds(time);
        }
    }
}
