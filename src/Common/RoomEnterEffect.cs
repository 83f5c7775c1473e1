/*
 * Fills a room-entry banner with the room name and tag, then styles it from the Configs entry for
 * the room type. The entry supplies the main sprite and wing visibility. Floor picks a colour tier
 * from the bet, which tints the main images and wings. Both nested classes are serializable, so
 * tiers are set up in the Inspector.
 */
using Defines;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Common
{
public class RoomEnterEffect : MonoBehaviour
{
    [SerializeField()]
    RoomConfig[] Configs;
    [SerializeField()]
    Image MainImg;
    [SerializeField()]
    Image MainImg2;
    [SerializeField()]
    Text RoomNameTxt;
    [SerializeField()]
    Text RoomBetTxt;

    [SerializeField()]
    Image[] WingImg;


    public void Init(RoomType roomType, string roomName, string roomTag , int bet)
    {
        RoomNameTxt.text = roomName;
        // The tag string, not the numeric bet, goes into the bet text.
        RoomBetTxt.text = roomTag;

        // Without MainImg only the two texts are set.
        if (MainImg != null)
        {
            RoomConfig config = getConfig(roomType);

            if (config == null)
            {
                // An unknown room type leaves sprites and colours unchanged.
                return;
            }

            MainImg.sprite = config.MainSprite;
            if (MainImg2 != null)
            {
                MainImg2.sprite = config.MainSprite;
            }


            foreach (var image in WingImg)
            {
                image.gameObject.SetActive(config.ShowWing);
            }

            ColorConfig floor = config.Floor(bet);

            if (floor != null)
            {
                MainImg.color = floor.MainColor;
                if (MainImg2 != null)
                {
                    MainImg2.color = floor.MainColor;
                }

                foreach (var image in WingImg)
                {
                    image.color = floor.MainColor;
                }
            }
        }
    }

    RoomConfig getConfig(RoomType roomType)
    {
        // The first entry with a matching room type wins.
        foreach (var config in Configs)
        {
            if (config.RoomType == roomType)
            {
                return config;
            }
        }

        return null;
    }


    [Serializable]
    public class ColorConfig
    {
        public int Limit;
        public Color MainColor;
    }
    [Serializable]
    public class RoomConfig
    {
        public RoomType RoomType;
        public Sprite MainSprite;
        public ColorConfig[] Config;
        public bool ShowWing;

        /// <summary>
        /// Returns the entry with the highest Limit not above the given value, scanning from index
        /// 1 with Config[0] as the fallback. Limits 0, 100, 500 with a bet of 300: 100 replaces 0,
        /// 500 is over the bet and is skipped, so 100 wins. Config[0] is returned when no later
        /// entry qualifies, even if its own Limit exceeds the bet.
        /// </summary>
        public ColorConfig Floor(int limit)
        {
            if (Config == null || Config.Length == 0)
            {
                return null;
            }

            ColorConfig result = Config[0];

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
