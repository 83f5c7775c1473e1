/*
 * UI view of a queue portal. PStatus drives a success effect, Animator triggers and a status text
 * formatted with the destination. Start binds to the QuickQueueMenu's availability, so the portal
 * shows only while the menu is available. Entering Running disables the current EventSystem until
 * OnPortalRunFinish re-enables it, returns to Idle and fires a one-shot static finish callback.
 */
using System;
using Common;
using Components.Queue;
using Data;
using S2C;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using EventSystem = UnityEngine.EventSystems.EventSystem;

public class Portal : MonoBehaviour
{
    public enum PStatus
    {
        Close,
        Idle,
        Waiting,
        Success,
        Running//传送中
    }

    /// <summary>
    /// Starts as Close, the enum default; UpdateStatus refreshes the view only when this value
    /// changes.
    /// </summary>
    PStatus m_status;

    [SerializeField] private Text m_statusText;
    [SerializeField] private GameObject m_succEffectRoot; //成功的视效
    [SerializeField]
    private Animator m_portalAnimCtrl;
    [SerializeField]
    private QuickQueueMenu m_quickQueueMenu;

    private EventSystem _uiEvent;
    
    public UnityEvent OnPortalClickEvent = new UnityEvent();//客户端想要进入传送门

    public void UpdateView()
    {
        this.m_succEffectRoot.SetActive(this.m_status == PStatus.Success);
        this.m_portalAnimCtrl.SetTrigger("Idle");
        // Idle is triggered on every refresh, and Run is added only for Running.
        if (PStatus.Running == this.m_status)
        {
            this.m_portalAnimCtrl.SetTrigger("Run"); 
            //锁定UI事件
            _uiEvent = EventSystem.current;
            // The EventSystem is kept so OnPortalRunFinish re-enables the same one.
            _uiEvent.enabled = false;
        }
    }

    public void UpdateStatus(PStatus status, string dest, QueueMachineView sender)
    {
        // While a queue machine is active, only updates from that machine are accepted. A null
        // sender passes only when no machine is active.
        if(QuickQueueMenu.ActiveQueueMachine != null 
           && sender != QuickQueueMenu.ActiveQueueMachine)
        {
            return;
        }
        
        if (this.m_status != status)
        {
            this.m_status = status;
            this.UpdateView();
        }

        // Indexed by the PStatus value, so the order must match the enum; only Waiting and Success
        // show text.
        string[] texts = new[]
        {
            "",
            "",
            "您正在{0}排队",
            "排队成功，稍后去往{0}",
            "",
        };

        this.m_statusText.text = string.Format(texts[(int) status], dest);
    }

    private void Start()
    {
        if (!this.m_quickQueueMenu)
        {
            this.gameObject.SetActive(false);
            DebugWrapper.LogError("Menu is not set for portal");
        }
        else
        {
            this.m_quickQueueMenu.BindAvailabilityListener(this.OnMenuAvailabilityChanged);
        }

        UpdateView();
        // Start ends hidden; the portal appears later through OnMenuAvailabilityChanged.
        this.UpdateStatus(PStatus.Close, "", null);
        this.gameObject.SetActive(false);
    }

    private void OnMenuAvailabilityChanged(bool isAvailable)
    {
        if(!Application.isPlaying)
        {
            return;
        }
        
        this.gameObject.SetActive(isAvailable);
    }

    public void OnClick()
    {
        // Clicks are ignored once queuing has succeeded or the portal is running.
        if(PStatus.Success == this.m_status || PStatus.Running == this.m_status)
        {
            return;
        }

        OnPortalClickEvent.Invoke();
    }

    /// <summary>
    /// Static, so one callback is shared by every Portal, and binding replaces any earlier one.
    /// </summary>
    private static Action OnPortalRunEnd;
    public void OnPortalRunFinish()
    {
        
        this.UpdateStatus(PStatus.Idle, "", null);
        _uiEvent.enabled = true;
        
        if(OnPortalRunEnd != null){        
            OnPortalRunEnd();
        }
        // Cleared after firing, so each bound callback runs at most once.
        OnPortalRunEnd = null;
    }

    public void BindPortalCallback(Action portalFinishCallback){        
        OnPortalRunEnd = portalFinishCallback; 
    }

    public void UnbindPortalCallback(Action portalFinishCallback){
        // Clears only if the same delegate is still bound, leaving a newer binding intact.
        if(OnPortalRunEnd == portalFinishCallback){
            OnPortalRunEnd = null;
        }
 
    }
}
