/*
 * Puts the matched sprite on whichever targets are assigned: the UI Image, the SpriteRenderer, or
 * both. Targets left unassigned are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PokerGames.SDH.Room.View.SwitchByGameType
{
    public class SpriteSwitcher : Switcher<Sprite>
    {
        [SerializeField]
        private Image targetImage;

        [SerializeField]
        private SpriteRenderer targetRenderer;

        protected override void Apply(Sprite sprite)
        {
            if (targetImage != null)
            {
                targetImage.sprite = sprite;
            }
            if (targetRenderer != null)
            {
                targetRenderer.sprite = sprite;
            }
        }
    }
}
