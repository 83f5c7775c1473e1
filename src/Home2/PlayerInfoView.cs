/*
 * Shows a player's name and chip count from a Model built from a character record. RefreshModel
 * hides the whole object when the model has no name, and otherwise fills the name and chip texts.
 * The model also carries nickname, region, coins, Consortia, grade and sex, which this view does
 * not write to its other text fields.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBase;

namespace Home2
{
    public class PlayerInfoView : MonoBehaviour
    {
        [SerializeField] private Text txtName;
        [SerializeField] private Text txtMoney;
        [SerializeField] private Text txtRegion;
        [SerializeField] private Text txtGrade;
        [SerializeField] private Text txtWeiXin;
        [SerializeField] private GameObject goWeiXin;
        [SerializeField] private GameObject goConsortia;
        [SerializeField] private Text txtConsortiaLevel;
        [SerializeField] private Text txtConsortiaName;

        public void RefreshModel(Model m)
        {
            // A null name, as in a default Model, hides the view; an empty string still shows it.
            if (m.Name == null)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            txtName.text = m.Name;
            txtMoney.text = m.Chip.ToString();
        }

        public struct Model
        {
            public string Name;
            public long Chip;
            public string Nick;
            public TRegion Region;
            public long Coin;
            public TConsortiaInfo Consortia;
            public TGrade Grade;
            public TSex Sex;

            /// <summary>
            /// Copies fields one to one; a null chr throws on the first field read.
            /// </summary>
            public static Model FromCharacter(TCharacterBase chr)
            {
                return new Model
                {
                    Name = chr.m_Name,
                    Nick = chr.m_Nickname,
                    Chip = chr.m_Chip,
                    Coin = chr.m_Coins,
                    Sex = chr.AvatarSex,
                    Region = chr.m_Region,
                    Consortia = chr.m_Consortia,
                    Grade = chr.m_Grade,
                };
            }
        }
    }
}
