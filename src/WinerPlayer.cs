/*
 * Displays a winning player. It fills in the name and chip text, turns on the avatar camera at
 * winIdx and shows its render texture, then refreshes that avatar and plays a seated victory pose.
 * Close turns the camera off and stands the avatar up, so the same winIdx must be passed to both.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Components;
using GameBase;

/* 对赢牌玩家的表现 */
public class WinerPlayer : MonoBehaviour
{
    public Text PlayerName;
    public Text Money;
    public RoomPlayerAvatar roomPlayerAvatar;
    public RawImage rawImage;

    public void UpdatePlayerInfo(TCharacterBase chr,int winIdx)
    {
        PlayerName.text = chr.m_Name;
        Money.text = chr.m_Chip.ToString();
        roomPlayerAvatar.SetCameraActive(true, winIdx);
        rawImage.texture = roomPlayerAvatar.RenderedTextures[winIdx];
        var roomPlayerAvatars = roomPlayerAvatar.Avatars;
        roomPlayerAvatars[winIdx].Refresh(chr.AvatarSex, chr.m_Avatar, true);
        roomPlayerAvatars[winIdx].anim.GotoSitDownQuickly();
        roomPlayerAvatars[winIdx].PlayGeneralVictory(true,false);
    }

    public void Close(int winIdx)
    {
        roomPlayerAvatar.SetCameraActive(false, winIdx);
        roomPlayerAvatar.Avatars[winIdx].anim.GotoStandingQuickly();
    }
}
