/*
 * Fills the winner panel from a character: the avatar from its sex and avatar data, its name, and
 * its chip count as text. It then plays the avatar's victory animation.
 */
using Components;
using Components.Avatar;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong
{
    public class MahjongWinner : MonoBehaviour
    {
        [SerializeField]
        private Text _textName;
        [SerializeField]
        private Text _textMoney;
        [SerializeField]
        private AvatarPlayer _avatar;
 
        public void ShowWin(GameBase.TCharacterBase chr)
        {
            _avatar.Refresh(chr.AvatarSex, chr.m_Avatar);
            _textName.text = chr.m_Name;
            _textMoney.text = chr.m_Chip.ToString();
            _avatar.PlayGeneralVictory(true);
        }
    }

}
