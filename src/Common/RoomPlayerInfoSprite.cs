/*
 * Displays one seated player: name, region, nickname, consortia, grade with experience bar, money
 * and ready flag. It also keeps a PlayerInfoViewModel in step for other views. SetIsBattle
 * switches between normal and battle layouts and records the mode that UpdateMoney, UpdateInfo and
 * UpdateReadyState read. PlayerOut blanks the panel, and Awake calls it so every panel starts
 * empty. Optional fields are null-checked before use.
 */
using UnityEngine;
using UnityEngine.UI;

using GameBase;
using System.Collections;
using Components;
using Components.PlayerInfo;
using Components.Attributes;
using Components.UI;

namespace Common
{
public class RoomPlayerInfoSprite : MonoBehaviour
{
	public Text textName;

    [AllowNone]
    public Text textRegion;

	public GameObject goConsortia;
	public Text textConsortiaName;
	public Text textConsortiaLevel;

    [AllowNone]
    public Animator RegionConsortiaSwitchAnimCtrl;

	public DigitSprite textMoney;
	public Image ExpProgerss;
	public Text textGrade;
	public Text AddExpValue;
	public Image moneySign;
	public Sprite spriteMoneyIcon;
	public Sprite spriteScoreIcon;

    [AllowNone]
	public GameObject goBattleHide;

    [AllowNone]
    [SerializeField]
	protected GameObject goBattleSpliter;

    [AllowNone]
    [SerializeField]
    protected Text textScoreNum;
	public Text textScore;
	public string scoreName;

    public PlayerInfoViewModel model = new PlayerInfoViewModel();
    public Text textNickname;
    public bool autoHideNickNameRoot = true;
    public bool fillNickNameToNameWhenBattle;

    public Image hostFlag;

    [AllowNone]
	public GameObject readyFlag;

	bool isBattleRoom;

    [AllowNone]
    public FlagView vHeadimage;

	/// <summary>
	/// The sequence leaves a fresh panel in the normal layout, not ready and empty.
	/// </summary>
	protected virtual void Awake()
	{
		if (!isBattleRoom) {
			SetIsBattle(false);
		}
		UpdateReadyState (false);
		PlayerOut ();
	}

	public virtual void UpdateMoney(long money)
	{
		// 战局信息隐藏后，也要隐藏钱
		if (isBattleRoom && textScoreNum == null) {
			return;
		}

		if (textMoney != null) {
			textMoney.Value = money;
		}
	}

	public void UpdateGrade (TGrade grade)
	{
		if (textGrade != null) {
			textGrade.text = grade.grade.ToString ();
		}

		if (ExpProgerss != null) {
			// Float division, so a zero upgradeExp does not throw. For example, 30 of 120
			// experience fills a quarter of the bar.
			ExpProgerss.fillAmount = (float)grade.curExp * 1.0f / (float)grade.upgradeExp;
		}
	}

	public void UpdateConsortia(TConsortiaInfo info)
	{
		if (goConsortia != null) {
			// The consortia block is shown only when the name is non-empty; the animator flag uses
			// info.Valid() instead.
			var hasConsortia = !string.IsNullOrEmpty (info.Name);
			goConsortia.SetActive (hasConsortia);
		}

		if (textConsortiaName != null) {
			textConsortiaName.text	= info.Name;
		}

		if (textConsortiaLevel != null) {
			textConsortiaLevel.text = info.Level.ToString ();
		}

        if (RegionConsortiaSwitchAnimCtrl != null)
        {
            RegionConsortiaSwitchAnimCtrl.SetBool("HasConsortia", info.Valid());
        }
    }

	public virtual void UpdateInfo (TCharacterBase playerInfo)
	{
		if (textName != null) {
			textName.text = playerInfo.m_Name;
		}

        if (textRegion != null)
        {
            textRegion.text = playerInfo.m_Region.regionName;
        }

        if (textNickname != null)
        {
            textNickname.text = playerInfo.m_Nickname;

            // When enabled, the nickname's parent is hidden for an empty nickname.
            if (autoHideNickNameRoot)
            {
                textNickname.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(playerInfo.m_Nickname));
            }
        }
        else if (fillNickNameToNameWhenBattle && isBattleRoom && textName != null)
        {
            // Reached only when there is no nickname text, so in battle the nickname takes the
            // name's place.
            textName.text = playerInfo.m_Nickname;
        }

        UpdateGrade (playerInfo.m_Grade);
		UpdateMoney (playerInfo.m_Chip);
		UpdateConsortia (playerInfo.m_Consortia);

        // The model copies the raw character data, not the possibly replaced name text.
        model.Name = playerInfo.m_Name;
        model.Money = playerInfo.m_Chip;
        model.Region = playerInfo.m_Region.regionName;
        model.grade = playerInfo.m_Grade.grade;
        model.ConsortiaLevel = playerInfo.m_Consortia.Level;
        model.ConsortiaName = playerInfo.m_Consortia.Name;
    }

	public virtual void PlayerOut()
	{
		if (textName != null) {
			textName.text = "";
		}

        if (textRegion != null)
        {
            textRegion.text = "";
        }

        if (textNickname != null)
        {
            textNickname.text = "";

            if (autoHideNickNameRoot)
            {
                textNickname.transform.parent.gameObject.SetActive(false);
            }
        }

		if (readyFlag != null) {
			readyFlag.SetActive (false);
		}

		if (textMoney != null) {
			textMoney.ClearValue ();
		}

		UpdateGrade(new TGrade ());
		UpdateConsortia (new TConsortiaInfo ());
		UpdateReadyState (false);
        // Only the name is cleared in the model; the other fields keep the last player's values.
        model.Name = null;

        if (vHeadimage != null)
        {
            vHeadimage.Show(false, -1);
        }
	}

	public IEnumerator PlayGradeExpAnimation(TGrade oldGrade, TGrade newGrade)
	{
		if (AddExpValue == null)
			yield break;

		AddExpValue.gameObject.SetActive (true);
		// A grade rise shows the level-up text, and a same-grade gain shows the difference. Grade
		// 5 at 40 exp rising to grade 5 at 70 exp gives +30. Anything else hides the label and
		// stops.
		if (newGrade.grade > oldGrade.grade) {
			AddExpValue.text = string.Format ("升级了！");
		} else if (oldGrade.grade == newGrade.grade && oldGrade.curExp < newGrade.curExp) {
			AddExpValue.text = string.Format ("经验+{0}", newGrade.curExp - oldGrade.curExp);
		}
		else {
			AddExpValue.gameObject.SetActive (false);
			yield break;
		}

		// AddExpValue needs an Animator with a "Play" trigger.
		AddExpValue.GetComponent<Animator> ().SetTrigger ("Play");
		// The grade and bar are applied only after the animation time, so the bar updates once the
		// label hides.
		yield return new WaitForSeconds (0.833f);
		AddExpValue.gameObject.SetActive (false);
		UpdateGrade (newGrade);
	}

	public virtual void SetIsBattle(bool isBattle)
	{
		isBattleRoom = isBattle;
		if (textNickname != null && autoHideNickNameRoot)
        {
            textNickname.transform.parent.gameObject.SetActive(false);
        }

        if (hostFlag != null)
        {
            hostFlag.gameObject.SetActive(false);
        }

		// The icon is swapped only when both sprites and the target are set.
		if (moneySign != null && spriteScoreIcon != null && spriteMoneyIcon != null) {
			moneySign.sprite = isBattle ? spriteScoreIcon : spriteMoneyIcon;
		}
		if (textScore != null) {
			textScore.text = isBattle ? scoreName : "";
		}
		if (textScoreNum != null) {
			textScoreNum.gameObject.SetActive (isBattle);
		}
		if (textScore != null) {
			textScore.gameObject.SetActive (isBattle);
		}
	
		if (goBattleSpliter != null) {
			goBattleSpliter.SetActive (isBattle);
		}

		if (goBattleHide != null) {
			goBattleHide.SetActive (!isBattle);
		}
        if (vHeadimage != null)
        {
            vHeadimage.Show(false, -1);
        }
    }

	public virtual void UpdateReadyState(bool isReady)
	{
		// Outside a battle room the flag can only be hidden; requests to show it are ignored.
		if (readyFlag == null || (!isBattleRoom && isReady)) {
			return;
		}

		readyFlag.SetActive (isReady);
	}
}
}
