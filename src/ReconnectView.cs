/*
 * Manages a single reconnect popup that is created on first access and kept across scene loads.
 * ReconnectStart shows it and sets the static flag. Each ReconnectFail either schedules another
 * room reconnect after the retry delay or, once the retries run out, asks the user to confirm a
 * return to home. Hide clears the flag so a new round can start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Components;

public class ReconnectView : MonoBehaviour {

    static ReconnectView s_instance = null;

	public static ReconnectView Instance {
		get {
			if( s_instance == null ) {
				s_instance = GameBase.PopupConfig.Instance.InstantiatePopup<ReconnectView>();
				s_instance.gameObject.SetActive(false);
                DontDestroyOnLoad(s_instance.gameObject);
			}

			return s_instance;
		}
	}

    public static bool IsReconnecting {
        get;
        private set;
    }

    int m_maxRetryTimes;
    float m_retryDuration;
    int m_retryTimes;

    public void ReconnectStart(int retryTimes, float retryDuration)
    {
        // A start request while a round is running is ignored; the earlier limits and count stay
        // in effect.
        if ( IsReconnecting )
            return;

        // Negative inputs are clamped to 0, so with 0 retries the first failure goes straight to
        // the confirmation box.
        m_maxRetryTimes = Mathf.Max(retryTimes, 0);
        m_retryDuration = Mathf.Max(retryDuration, 0);

        m_retryTimes = 0;

        gameObject.SetActive(true);
        IsReconnecting = true;
    }

    public void ReconnectSuccess()
    {
        Hide();
    }

    public void ReconnectFail()
    {
        // With 3 retries, the first three failures each schedule an attempt, and the fourth shows
        // the box.
        if ( m_retryTimes < m_maxRetryTimes ) {
            ++m_retryTimes;
            StartCoroutine(doReconnect(m_retryDuration));
        }
        else {
            ConfirmationBox.ShowMessage("重连失败，即将返回大厅！", (box, userData) => {
                Hide();
                Common.AppController.Instance.ExitHallToHome();
            }, ConfirmationBoxButtons.Yes , "好的", "", null, true, ButtonLayoutType.OKButtonOnRight);
        }
    }

    IEnumerator doReconnect(float duration)
    {
        yield return new WaitForSeconds(duration);

        Common.AppController.Instance.ReconnectGameRoom();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        IsReconnecting = false;
    }

    public void OnStopReconnectBtnClick()
    {
        Hide();
        Common.AppController.Instance.ExitHallToHome();
    }
}
