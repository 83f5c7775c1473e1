/*
 * Shows a signed money amount or a tax line in either the win or the lose text, then hides itself
 * after a delay.
 */
using UnityEngine;
using System.Collections;
using Common;
using UnityEngine.UI;

public class MoneySprite : MonoBehaviour
{
    public Text WinText;
    public Text LoseText;

    public void ShowTaxMoney(float showTime, long tax)
    {
        this.gameObject.SetActive(true);
        LoseText.text = Messages.formatBombTax(tax);
        WinText.text = "";
        StartCoroutine(doShowEffect(showTime));
    }

    public void ShowWinMoney(float showTime, long money, bool singleColor = false)
    {
        this.gameObject.SetActive(true);
        bool isPos = money > 0;
        // Positive amounts get a "+" prefix. Zero and negatives go to LoseText unless singleColor
        // is set; for example, -500 shows as "-500".
        string textLine = (isPos ? "+" : "") + money.ToString();
        if (singleColor || isPos)
        {
            WinText.text = textLine;
            LoseText.text = "";
        }
        else
        {
            LoseText.text = textLine;
            WinText.text = "";
        }
        // A negative showTime leaves the sprite visible with no timed hide.
        if (showTime >= 0)
        {
            StartCoroutine(doShowEffect(showTime));
        }
    }

    IEnumerator doShowEffect(float showTime)
    {
        yield return new WaitForSeconds(showTime);
        this.gameObject.SetActive(false);
    }
}
