/*
 * Applies a desk theme chosen by room type and bet to RoomPublic.Current. Each RoomTheme holds
 * tiers, and Floor picks the one with the highest Limit not above the bet. The theme sets the logo
 * sprite and, when allowed, the desk colour. RoomPublic.Current must be set before ApplyTheme
 * runs.
 */
using System;
using UnityEngine;

namespace Common
{
public class RoomThemeSwitcher : MonoBehaviour
{
    [SerializeField()]
    RoomTheme[] Configs;

    public void ApplyTheme(RoomType roomType, int bet)
    {
        Theme theme;
        if ((theme = getTheme(roomType, bet)) != null)
        {
            // With OverrideDeskColor false, the desk keeps its colour and only the logo changes.
            if (theme.OverrideDeskColor)
            {
                RoomPublic.Current.ImgDesk.color = theme.DeskColor;
            }
            RoomPublic.Current.ImgDeskLogo.sprite = theme.DeskLogoSprite;
        }
    }

    Theme getTheme(RoomType roomType, int bet)
    {
        foreach (var config in Configs)
        {
            // The first config with a matching room type is used, even if its Floor returns null.
            if (config.RoomType == roomType)
            {
                return config.Floor(bet);
            }
        }

        return null;
    }

    [Serializable]
    public class Theme
    {
        public int Limit;
        public Color DeskColor;
        public Sprite DeskLogoSprite;
        public bool OverrideDeskColor = true;
    }

    [Serializable]
    public class RoomTheme
    {
        public RoomType RoomType;
        public Theme[] Config;

        /// <summary>
        /// Same rule as the room-entry colour tiers. Config[0] is the fallback, and a later tier
        /// replaces the pick only if its Limit is within the bet and above the current one. Limits
        /// 0, 200 and 1000 with a bet of 500 pick 200.
        /// </summary>
        public Theme Floor(int limit)
        {
            if (Config == null || Config.Length == 0)
            {
                return null;
            }

            var result = Config[0];

            for (var index = 1; index < Config.Length; index++)
            {
                var config = Config[index];

                if (config.Limit <= limit && result.Limit < config.Limit)
                {
                    result = config;
                    continue;
                }
            }

            return result;
        }
    }
}
}
