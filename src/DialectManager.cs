/*
 * Finds voice clips by sex, region and name, loading them from Resources at "Sound/<region>/<sex
 * folder>/<name>". handleRegion cuts a region id down to the first listed prefix it starts with,
 * or to "00" if none matches. getAudioPath adds a random variant number to names listed in
 * AudioCount. When a load misses, the default region is tried. getCardAudio builds the name from
 * the card combination and, outside the default region, uses generic single and pair names.
 */
using UnityEngine;
using GameBase;
using System.Collections.Generic;
using ChinesePokerAI;

/// <summary>
/// 经过方言化之后,声音就不好组合了,因此一个个文件夹放着.
/// </summary>
public class DialectManager
{
	/// <summary>
	/// First segment of every resource path built by getAudioPath.
	/// </summary>
	private const string root = "Sound";
	public const string DefaultRegionId = "00";

	public class AudioName
	{
		public const string Win = "yingle";
		public const string BaoPai = "b";
		public const string BaoPian = "bao";
		public const string KKK = "XianHua/kkk";
		public const string Bomb = "XianHua/bomb";
	}

	//尽管数量还没有确定,最好直接声明这样去取数据.
	private readonly string[] sexCfg = { "women", "man" };

	/// <summary>
	/// Scanned in order with StartsWith, so the first matching prefix wins. For example, "010123"
	/// resolves to "0101", while "0105" matches nothing and falls back to "00".
	/// </summary>
	private readonly string[] ContainRegions = { "00", "10", "0101", "0102","0103","0104","0109","0110","0111","0112","0113","0114","0115",};

    /// <summary>
    /// Names that have numbered variants, mapped to how many there are. For example, "buyao"
    /// becomes "buyao1" or "buyao2" at random.
    /// </summary>
    private static readonly Dictionary<string, int> AudioCount = new Dictionary<string, int>() {
        { AudioName.BaoPian, 2 },
        { "1.", 2 },
        { "2.", 2 },
        { "buyao", 2 },
    };

    /// <summary>
    /// Tries the normalized region first, then the default region. The result is null if neither
    /// path loads.
    /// </summary>
    public AudioClip getAudio(TSex sex, string region, string audioName)
    {
		region = handleRegion (region);
		string path = getAudioPath(sex, region, audioName);

        AudioClip auClip = this.getAudioWithPath(path);
		if (null == auClip)
		{
            auClip = this.getAudioWithPath(getAudioPath(sex, DialectManager.DefaultRegionId, audioName));
		}
		return auClip;
	}

    AudioClip getAudioWithPath(string path)
    {
        // Resources.Load returns null when no asset exists at the path, so callers test for null
        // to decide on the fallback.
        AudioClip auClip = (AudioClip)Resources.Load(path, typeof(AudioClip));
		return auClip;
    }

    //获取出牌提示
    public AudioClip getCardAudio(TSex sex, string region ,TCardCombination cardType, TCardNo cardNo)
    {
        string audioName = string.Empty;

        // Outside the default region, singles and pairs use the generic "1." and "2." names
        // (randomized to, for example, "1.2") rather than per-rank files. Every other combination
        // is named the same way in all regions.
        region = handleRegion(region); 
        if (!region.Equals(DialectManager.DefaultRegionId)) {
            if(cardType== TCardCombination.cbSingle || cardType == TCardCombination.cbPair) {
                audioName = cardTypeToFileName2(cardType) ;
            } else {
                audioName = cardTypeToFileName(cardType, cardNo);
            }
        } else {
            audioName = cardTypeToFileName(cardType, cardNo);
        }

        // A combination the switch does not list yields an empty name, and no clip is returned.
        if (string.IsNullOrEmpty(audioName)) { return null; }

        var path = getAudioPath(sex, region,audioName);
        
		AudioClip auClip =this.getAudioWithPath (path);
		if (null == auClip)
		{
            // The fallback recomputes the name with cardTypeToFileName, so a missing dialect
            // single falls back to the per-rank default clip instead of "1.".
            auClip = this.getAudioWithPath(getAudioPath(sex, DialectManager.DefaultRegionId, this.cardTypeToFileName(cardType, cardNo)));
		}
        return auClip;
	}

    string cardTypeToFileName2(TCardCombination cardType)
    {
        if (cardType == TCardCombination.cbSingle) { return "1."; }
        if (cardType == TCardCombination.cbPair) { return "2."; }
        return string.Empty;
    }

    string cardTypeToFileName(TCardCombination cardType, TCardNo keyCardNo)
    {
        string FileName = string.Empty;
        switch (cardType)
        {
                // No combination maps to "buyao", which AudioCount randomizes into one of two
                // variants.
                case TCardCombination.cbUnknown:
                    FileName = "buyao"; 
                    break;

                case TCardCombination.cbSingle:
                case TCardCombination.cbPair:
                    // Rank is the card number mod 13, with 0 mapped to 13. For example, card 14
                    // gives "1" and card 26 gives "13"; pairs add a "d" prefix, as in "d1".
                    int x = (int)keyCardNo % 13;
                    if (x == 0) {x = 13; }
                    FileName = cardType == TCardCombination.cbPair ? "d"+ x : x.ToString();
                    break;

                case TCardCombination.cbStraight:
                    FileName = "shun";
                    break;

                case TCardCombination.cbChopsticks: //XX连对
                    FileName = "2dui";
                    break;

                case TCardCombination.cbTripleOfPair:
                    FileName = "3dai2";
                    break;

                case TCardCombination.cbBomb:
                    FileName = "zhadan";
                    break;
                //下面都是飞机系列了
                case TCardCombination.cbTriples:
                case TCardCombination.cbTriplesOfSingle:
                case TCardCombination.cbTriplesOfPair:
                case TCardCombination.cbTriplesOfWing:
                    FileName = "feiji";
                    break;

                case TCardCombination.cbTripleOfSingle:  //三带一
                    FileName = "3dai1";
                    break;

                case TCardCombination.cbFourOfThree: //四带三
                    FileName = "4dai3";
                    break;

                case TCardCombination.cbFourOfTowSingle:    //四带二
                case TCardCombination.cbFourOfTowPair:
                    FileName = "4dai2";
                    break;
        }
        return FileName;
    }

    string getAudioPath(TSex sex, string regionId, string audioName)
    {
        if(AudioCount.ContainsKey(audioName)) {
            // Random.Range with int arguments excludes the upper bound, so the suffix runs from 1
            // to the count. For example, "bao" becomes "bao1" or "bao2".
            audioName += UnityEngine.Random.Range(1, AudioCount[audioName] + 1);
        }
        // The sex enum value indexes sexCfg, so 0 selects "women" and 1 selects "man". This gives
        // paths such as "Sound/0101/man/shun".
        return string.Format("{0}/{1}/{2}/{3}", root, regionId, this.sexCfg[(int)sex], audioName);
    }

    /// <summary>
    /// Same prefix test as handleRegion, but it only reports whether a match exists. Null or empty
    /// input gives false.
    /// </summary>
    private bool ContainRegion(string region) {
		if (string.IsNullOrEmpty (region)) {
			return false;
		}
		for (int i = 0; i < this.ContainRegions.Length; i++) {
			if (region.StartsWith(this.ContainRegions[i])) {
				return true;
			}
		}
		return false;
	}

	private string handleRegion(string region) {

		// A null or empty region goes straight to the default folder.
		if (string.IsNullOrEmpty (region)) {
			return DialectManager.DefaultRegionId;
		}

		for (int i = 0; i < this.ContainRegions.Length; i++) {
			if (region.StartsWith(this.ContainRegions[i])) {
				return this.ContainRegions[i];
			}
		}
		
		return DialectManager.DefaultRegionId;
	}

}
