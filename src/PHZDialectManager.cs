/*
 * Loads voice clips from Resources by sex, region and name, and retries under the default region
 * when the requested region has no clip. Paths take the form root/region/sex/name, with the root
 * coming from the constructor or the built-in default.
 */
using GameBase;
using UnityEngine;

public class PHZDialectManager
{
    const string DefaultRegionId = "0000";

    private readonly string root = "ZiPaiSound";
    /// <summary>
    /// Indexed by (int)sex, so only the values 0 and 1 map to a folder.
    /// </summary>
    private readonly string[] sexCfg = new string[] { "Woman", "Man" };
    private readonly string[] cardCfg = new string[] { "Small", "Big" };

    public PHZDialectManager()
    {
    }

    public PHZDialectManager(string rootPath)
    {
        root = rootPath;
    }

    public AudioClip getAudio(TSex sex, string region, string audioName)
    {
        var clip = Resources.Load<AudioClip>(getAudioPath(sex, region, audioName));
        if (clip == null)//找不到时使用默认的0000方言
        {
            clip = Resources.Load<AudioClip>(getAudioPath(sex, DefaultRegionId, audioName));
        }
        if (clip == null)
        {
            DebugWrapper.LogError("get audio fail! " + sex + "," + region + "," + audioName);
        }
        return clip;
    }

    public AudioClip getCardAudio(TSex sex, string region, int cardNo)
    {
        // Card numbers are 1-based. Card 13 becomes 12, which picks the Big folder (12 / 10 = 1)
        // and file 3 (12 % 10 + 1).
        --cardNo;
        var path = getAudioPath(sex, region, cardCfg[cardNo / 10]);
        var clip = Resources.Load<AudioClip>(string.Format("{0}/{1}", path, cardNo % 10 + 1));
        if (clip == null)
        {
            path = getAudioPath(sex, DefaultRegionId, cardCfg[cardNo / 10]);
            clip = Resources.Load<AudioClip>(string.Format("{0}/{1}", path, cardNo % 10 + 1));
        }
        if (clip == null)
        {
            DebugWrapper.LogError("get card audio fail! " + sex + "," + region + "," + cardNo);
        }
        return clip;
    }

    private string getAudioPath(TSex sex, string regionId, string audioName)
    {
        return string.Format("{0}/{1}/{2}/{3}", root, handleRegion(regionId), sexCfg[(int)sex], audioName);
    }

    private string handleRegion(string regionId)
    {
        const int strConst = 4;
        if (regionId.Length >= strConst)
            return regionId;

        // Short region ids are padded on the right with zeros, so "43" becomes "4300"; ids of four
        // or more characters pass unchanged.
        return regionId.PadRight(strConst, '0');
    }
}
