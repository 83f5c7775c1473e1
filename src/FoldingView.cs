/*
 * Toggles a collapsible toolbar. A button switches the folding roots between shown and hidden,
 * playing their in and out playlists and mirroring the arrow image. An open toolbar collapses
 * itself after autoCollapseTime seconds. m_isFolding decides which way the next click goes. While
 * the toolbar is open, the buttons found under the folding roots restart the countdown.
 * SetMoreFuncVisible therefore changes the visible state, the listener registration and the timer
 * together. Each click on the toggle also refreshes the gyro switch from the player's saved
 * setting.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Common;
using Cheers;
using Components.Attributes;
using Components.UIAnimation;
using UnityEngine.UI;
using Cheers.Xlua;

public class FoldingView : MonoBehaviour {

    [SerializeField] private Button m_BtnMoreFunc;
    [SerializeField] private RectTransform m_imgMoreFunc;
    [AllowNone]//陀螺仪按钮初始化写在了牌九差异化控制器中，这里不报错
    [SerializeField] private GyroSwitchView m_GyroSwitchView;
    [SerializeField] private UIAnimationInOutPlaylist[] m_FoldingRoot;
    [SerializeField] bool fullVisibleInStart = true;
    [SerializeField][Help("工具栏展开多少秒后自动折叠，若<=0则不自动折叠\n点击展开的按钮后会重置倒计时")]
    float autoCollapseTime = 20f;

    [SerializeField]
    private GameObject m_GyroBtn = null;

    /// <summary>
    /// True while collapsed. OnMoreFuncClick passes it as the target visibility, so each click
    /// flips the state.
    /// </summary>
    bool m_isFolding;

    /// <summary>
    /// Handle of the running countdown, kept so that a reset can stop the old countdown before
    /// starting another. It is null after a stop.
    /// </summary>
    Coroutine m_autoCollapseCoroutine;
    // Use this for initialization
    void Start ()
    {
        m_BtnMoreFunc.onClick.AddListener(OnMoreFuncClick);
        // Applies the starting state without animation, so the roots are only activated or
        // deactivated.
        SetMoreFuncVisible(fullVisibleInStart, false);
    }

    void OnMoreFuncClick()
    {
        // Receives the state from before the toggle, which is true when this click is about to
        // expand the toolbar.
        GAImportRoom.SettingButton(m_isFolding);
        SetMoreFuncVisible(m_isFolding, true);
        InitShowGyroBtn();
    }

    void InitShowGyroBtn()
    {
        // When the gyro feature is not in use, the button is hidden and the saved setting is never
        // read.
        if (!IsGyroUsed())
        {
            if(m_GyroBtn != null)
                m_GyroBtn.SetActive(false);
            return;
        }
        if (m_GyroBtn != null)
            m_GyroBtn.SetActive(true);
        var pName= AppController.Instance.getUserLoginInfo().userName;
        // The saved flag is stored per user name, and false is used when nothing has been saved.
        var GyroState= PlayerArchiveHelper.instance().GetGlobalValue<bool>(pName, "UseGyroRotateCamera", false);
        if (m_GyroSwitchView != null)
            m_GyroSwitchView.InitShow(GyroState);
    }

    bool IsGyroUsed()
    {
        bool IsFullyShild = false;
        string name = AppController.GameSign;
        return IsFullyShild;
    }

    void SetMoreFuncVisible(bool visible, bool anim)
    {
        m_isFolding = !visible;
        // A scale X of -1 mirrors the arrow image while the toolbar is open. It only tweens, over
        // 0.3 s, when animating, so the starting state leaves the image's scale as authored.
        if (anim && m_imgMoreFunc != null)
           m_imgMoreFunc.DOScaleX(visible ? -1 : 1, 0.3f);
        foreach (var root in m_FoldingRoot)
        {
            if (root != null)
            {
                if (anim)
                {
                    if (visible)
                        root.PlayIn();
                    else
                        root.PlayOut();
                }
                else
                {
                    root.gameObject.SetActive(visible);
                }
                // Listeners are added on expand and removed on collapse, so clicks on the
                // toolbar's buttons restart the countdown only while it is open.
                ObserveUnfoldedButtons(root.transform, visible);
            }
        }
        // Example with autoCollapseTime 20: expanding at 0 s and clicking a toolbar button at 15 s
        // moves the collapse to 35 s. Collapsing cancels any pending countdown.
        if(visible)
        {
            ResetCollapseTimer();
        }
        else
        {
            StopAutoCollapseTimer();
        }
    }

    IEnumerator AutoCollapseCo()
    {
        // A time of zero or less ends the coroutine at once, leaving the toolbar open until it is
        // clicked.
        if(autoCollapseTime <= 0f)
        {
            yield break;
        }
        yield return new WaitForSeconds(autoCollapseTime);
        // Collapses with animation, which also removes the button listeners and clears the
        // countdown handle.
        SetMoreFuncVisible(false, true);
    }

    void ObserveUnfoldedButtons(Transform foldingRoot, bool isObserving)
    {
        var buttons = foldingRoot.GetComponentsInAllChildren<Button>(false);
        foreach(var button in buttons)
        {
            if(isObserving)
                button.onClick.AddListener(ResetCollapseTimer);
            else
                button.onClick.RemoveListener(ResetCollapseTimer);
        }
    }

    void ResetCollapseTimer()
    {
        // Stopping first keeps at most one countdown alive, however many buttons are clicked.
        StopAutoCollapseTimer();
        m_autoCollapseCoroutine = StartCoroutine(AutoCollapseCo());
    }
    void StopAutoCollapseTimer()
    {
        if(m_autoCollapseCoroutine != null)
        {
            StopCoroutine(m_autoCollapseCoroutine);
            m_autoCollapseCoroutine = null;
        }
    }
}
