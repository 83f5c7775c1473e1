/*
 * Shows a count with a unit icon and activates the panel. After 0.45 seconds it optionally sets
 * the zimo flag on the Animator attached to this same object. Clear hides the panel and every
 * assigned zimo object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using GameBase;
using Fashion;
using Common;

public class TunShuInfo : MonoBehaviour {
    public Text TunCount;
    public Image UnitImg;
    public UnitLogo[] UnitConfig;
    public GameObject[] goZimo;

	public void UpdateTunCount(int count, string unit,bool isZiMo) {
        // Entry 0 is the fallback sprite. Later entries are compared by unit string, and the first
        // match wins.
        if (UnitConfig != null && UnitConfig.Length != 0) {
            var sprite = UnitConfig[0].Sprite;
            for(int i = 1; i < UnitConfig.Length; i++) {
                if (unit == UnitConfig[i].Unit) {
                    sprite = UnitConfig[i].Sprite;
                    break;
                }
            }
            if(UnitImg != null) {
                UnitImg.sprite = sprite;
            }
        }

        TunCount.text = count.ToString();
        // Activation must come before StartCoroutine, because Unity cannot start a coroutine on an
        // inactive object.
        gameObject.SetActive(true);
        this.StartCoroutine(this.PlayAnimation(isZiMo));
        
    }

    IEnumerator PlayAnimation(bool isZiMo) //因为新的分数出现动画出现的位置不统一,所以设置这个延时
    {
        yield return new WaitForSeconds(0.45f);
        //如果有自摸
        if (isZiMo)
        {
            // Requires an Animator on this object with a PlayZiMoAnimation bool parameter.
            gameObject.GetComponent<Animator>().SetBool("PlayZiMoAnimation",true);//播放自摸动画
        }
    }

    public void Clear()
    {
        gameObject.SetActive(false);

        foreach (var go in goZimo)
        {
            if(go!= null)go.SetActive(false);
        }

    }

    [System.Serializable]
    public struct UnitLogo {
        public string Unit;
        public Sprite Sprite;
    }
}
