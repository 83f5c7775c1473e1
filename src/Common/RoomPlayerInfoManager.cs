/*
 * Routes per-seat updates to two targets: the RoomPlayerInfoSprite panels in PlayerInfos and the
 * shared RoomPlayerAvatar. Seat enums are used as array indexes, and most seat methods ignore
 * values outside PlayerInfos. When Interactable is set, pointer handlers show or hide a versus
 * screen built from the panels' models. LookAtSeat opens an avatar detail view for one seat. A
 * delayed hide runs as a coroutine that a later show cancels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Components.Attributes;
using GameBase;
using System.Linq;
using Components;
using Components.UI.VersusScreen;
using Components.Avatar;

namespace Common
{
public class RoomPlayerInfoManager : MonoBehaviour
{
    [SerializeField]
    private RoomPlayerAvatar avatarMgr;
    /// <summary>
    /// Falls back to the shared singleton when no manager is assigned, which may load its prefab.
    /// </summary>
    protected virtual RoomPlayerAvatar avatars { get { return avatarMgr != null ? avatarMgr : RoomPlayerAvatar.Instance; } }

	public RoomPlayerInfoSprite[] PlayerInfos;
    public VersusInfo[] VersusInfos;

    [AllowNone]
    [SerializeField]
    protected VersusScreen vsScreen;

	/// <summary>
	/// Gates the pointer handlers and LookAtSeat; it does not affect the data updates.
	/// </summary>
	public bool Interactable { get; set; }

    private void ShowVersusScreen()
    {
        if (vsScreen != null)
        {
            vsScreen.RefreshModel(PlayerInfos.Select(pi => pi.model).ToArray());
        }

    }

    private void HideVersusScreen()
    {
        if (vsScreen != null)
        {
            vsScreen.RefreshModel(null);
        }
    }

    public void OnPointerEnterAnyName()
    {
        if (!Interactable)
        {
            return;
        }

        ShowAllDetailInfo();
    }

    public void OnPointerExitAnyName()
    {
        if (!Interactable)
        {
            return;
        }

        HideAllDetailInfo();
    }

    /// <summary>
    /// 显示信息时立即取消调用
    /// </summary>
    Coroutine cDetail;
    public void ShowAllDetailInfo()
    {
        if (cDetail != null)
        {
            // Stops a pending delayed hide, so moving back onto a name within the delay keeps the
            // screen up.
            StopCoroutine(cDetail);
        }

        ShowVersusScreen();
    }

    public void HideAllDetailInfo()
    {
        HideVersusScreen();
    }

    public void HideAllDetailAfterDelay(float delay = 0.3f)
    {
        // Keeps the handle so ShowAllDetailInfo can cancel it.
        cDetail = StartCoroutine(GameBase.EngineImport.PureCoroutine.Delay(HideAllDetailInfo, delay));
    }

    [SerializeField]
    AvatarDetail _avatarDetail;
	public void LookAtTable( float delay = 0.5f)
	{
		if (_avatarDetail != null) {
			_avatarDetail.Hide (delay);
		}
	}
	public void LookAtSeat(int seatIndex)
	{
		if (!Interactable)
		{
			return;
		}

		if (_avatarDetail != null) 
		{
			// Versus infos are preferred over player panels when both are filled.
			if (VersusInfos != null && VersusInfos.Length != 0)
			{
				_avatarDetail.Show (VersusInfos [seatIndex].model, (TSeatType)seatIndex);
			}
			else if (PlayerInfos != null && PlayerInfos.Length != 0)
			{
				_avatarDetail.Show (PlayerInfos [seatIndex].model, (TSeatType)seatIndex);
			}
		}
	}

	public void PlayAddExpAnimation(TSeatType st, TGrade oldGrade, TGrade newGrade)
	{
		if (st < 0 || (int)st >= PlayerInfos.Length)
			return;

		// The coroutine runs on this manager, not on the panel itself.
		StartCoroutine(PlayerInfos [(int)st].PlayGradeExpAnimation(oldGrade, newGrade));
	}


	public void UpdatePlayerInfo(TSeatType st, TCharacterBase info)
	{
		if (info != null)
		{
			if (st < 0 || (int)st >= PlayerInfos.Length) {
				return;
			}

			PlayerInfos [(int)st].UpdateInfo (info);
			// The panel is filled first, then the avatar from the same character.
			UpdatePlayerAvatar (st, info.m_Avatar, info.AvatarSex);
		}
	}

    public void MakesureAvatars()
    {
        // Reading the property forces the avatar object to exist.
        var a = avatars;
    }

	public void SetAllPlayerIsActive(bool isActive) {
		avatars.SetAllPlayerIsActive (isActive);
	}

	public virtual void PlayerOut(TSeatType st)
	{
		if (st < 0 || (int)st >= PlayerInfos.Length) {
			return;
		}

		PlayerInfos[(int)st].PlayerOut();
		avatars.Clear (st);
	}

    public void ClearAll()
    {
        // Clears only the panels; the avatars are left in place.
        foreach (var pi in PlayerInfos)
        {
            pi.PlayerOut();
        }
    }

	public void UpdatePlayerAvatar(TSeatType st, AvatarItemSet avatar, TSex sex)
	{
		if (avatar == null)
			return;

		// A non-empty set is drawn with events; an empty one clears the seat, and null is ignored.
		if (!avatar.isEmpty)
		{
			avatars.UpdatePlayerAvatar(st, avatar, sex, true);
			return;
		}

		avatars.Clear (st);
	}

	public void UpdateMoney(TSeatType st, long money)
	{
		if (st < 0 || (int)st >= PlayerInfos.Length) {
			return;
		}

		PlayerInfos[(int)st].UpdateMoney(money);

	}

	public void SetIsBattle(bool isBattle)
	{
		foreach (var infoSprite in PlayerInfos) {
			infoSprite.SetIsBattle (isBattle);
		}
	}

	public void UpdateReadyState(TSeatType st, bool isReady) {
		if (st < 0 || (int)st >= PlayerInfos.Length) {
			return;
		}

		PlayerInfos[(int)st].UpdateReadyState(isReady);
	}

	public bool IsAllSeatHasPlayer()
    {
        // A blank name text marks an empty seat, because PlayerOut writes "" there.
        foreach (var _ in PlayerInfos.Where(pi => string.IsNullOrEmpty(pi.textName.text)))
        {
            return false;
        }

        return true;
    }

    public void ResetAllReadyStates()
    {
        foreach (var pi in PlayerInfos)
        {
            pi.UpdateReadyState(false);
        }
    }

    public IEnumerable<Components.PlayerInfo.PlayerInfoViewModel> PlayerInfoViewModels
    {
        get
        {
            // Evaluated lazily, so each enumeration reads the panels' current models.
            return PlayerInfos.Select(pi => pi.model);
        }
    }
}
}
