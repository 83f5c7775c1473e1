/*
 * Fills a win or lose result panel: it turns on the matching effect root and shows a random phrase
 * for the outcome. It then fills the first avatar slot with the first user's name and outfit,
 * plays a quick sit-down followed by the victory or defeat animation, and hides the parent objects
 * of the other slots. The effects, the phrase and the panel itself are all set before the
 * data-length check, so they still appear when that check fails and returns early.
 */
using UnityEngine;
using Components;
using Components.Avatar;
using UnityEngine.Events;
using Common;
using GameBase;
using UnityEngine.UI;

public class AvatarShower : MonoBehaviour {
    [System.Serializable]
    public class AvatarShowerChr
    {
        public AvatarPlayer      Character;
        public Text              UserNameText;
        public Text              UserMoneyText;
        public MoneySprite       UserWinText;
        public MoneySprite       UserFanText;
        public bool              moneyTextCanTrust = false;	//?显示的結果可信?
    }

    [Header("形象相关")]
    [SerializeField]
    private AvatarShowerChr[] m_characters;


    [SerializeField]
    private Text m_winText;
    
    [SerializeField]
    private Text m_loseText;

    [SerializeField]
    private GameObject m_winEffectRoot;
    
    [SerializeField]
    private GameObject m_loseEffectRoot;

    [SerializeField]
    private string[] m_winWords;

    [SerializeField]
    private string[] m_loseWords;

    public System.Action OnToDressStoreActionCallback;


    public void UpdatePlayerInfo(WinInfoModel.User[] Characters , bool isWin)
    {
        m_winEffectRoot.SetActive(isWin);
        m_loseEffectRoot.SetActive(!isWin);
        
        setRandomWords(isWin);


        gameObject.SetActive(true);
        // The user array must be at least as long as the serialized slot array, even though only
        // the first slot is filled below.
        if (Characters.Length < m_characters.Length)
        {
            DebugWrapper.LogError("AvatarShower.UpdatePlayerInfo error! data length not match! Data Length:" + Characters.Length);
            return;
        }

        // Only index 0 is filled, so slots 1 and up fall through to the hiding loop after this
        // one.
        int activeCount = 1;
        for (int i = 0; i < activeCount; i++)
        {
            WinInfoModel.User chr = Characters[i];

            var avatar = m_characters[i].Character;
            

            m_characters[i].UserNameText.text = Characters[i].name;

            avatar.Refresh(chr.sex, chr.avatar, true);

            PrettyLog.Log("PlayAnimation!");
            m_characters[i].Character.anim.GotoSitDownQuickly();
            if (isWin)
            {
                m_characters[i].Character.PlayGeneralVictory(true , false);
            }
            else
            {
                m_characters[i].Character.PlayGeneralDefeat(true);
            }
        }
        for (int i = activeCount; i < m_characters.Length; i++)
        {
            // The slot's parent is deactivated rather than the avatar itself.
            m_characters[i].Character.transform.parent.gameObject.SetActive(false);
        }
        PrettyLog.Log("PlayAnimation!");
    }

    /// <summary>
    /// Navigation runs first; the optional callback is then invoked only if one is assigned.
    /// </summary>
    public void OnToDressStoreBtnClick()
    {
		GAImportRoom.GoToDressStore();

		if(OnToDressStoreActionCallback != null)
		{
			OnToDressStoreActionCallback();
		}
    }

    private void setRandomWords(bool isWin)
    {
        string[] words = isWin ? m_winWords : m_loseWords;

        Text textTarget = isWin ? m_winText: m_loseText;

        // The int overload of Random.Range excludes its upper bound, so any entry can be picked;
        // the chosen array needs at least one entry.
        textTarget.text = words[Random.Range(0, words.Length)];
    }

	[ContextMenu("TestShowAvatar")]
	public void Test()
	{
		// Builds three users with win values of -1000, 0 and 1000 and fan values of -10, 0 and 10;
		// sex is 0 or 1 because the upper bound is exclusive.
		WinInfoModel.User[] users = new WinInfoModel.User[3];
		for (int i = 0; i < users.Length; i++)
		{
			users[i] = new WinInfoModel.User {
				name = "u" + i,
				avatar = new AvatarItemSet(),
				sex = (TSex)Random.Range(0, 2),
				money = 1000 * 1000,
                win = 1000 * (i - 1),
                fan = 10 * (i - 1)
            };
		}
        UpdatePlayerInfo(users, true);
	}
}
