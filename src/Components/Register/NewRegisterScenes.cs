/*
 * Runs a two-page registration popup. Page 0 takes a user name, a password and, when the oversea
 * toggle is on, a verify code; page 1 takes an identifier, a real name, a second verify code and
 * an agreement tick. Each field is a TCheckItem checked through a RegisterInfoVerify delegate, and
 * RegisterPage groups the items that currently count for a page. Next starts a coroutine that
 * waits for pending checks, then either moves to the next page or builds TRegisterData and sends
 * it through RegisterComm. The reply opens TRegisterNotification, whose buttons lead to retry,
 * close or the completion events.
 */
using GameBase;
using EngineImport = GameBase.EngineImport;
using Components.ThreeDPrinter;
using Components.Effects;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Components.Register
{
    /// <summary>
    /// Adds a confirmation field to a password item: an edit in either field is checked against the
    /// trimmed text of the other, so the item is valid only when the password passes the rules and
    /// both fields match.
    /// </summary>
    [System.Serializable]
    public class TPasswordItem : TCheckItem
    {
        public InputField InputFieldConfirm;                    // 密码确认

        private void OnSubmitEvent(UnityEngine.UI.InputField sender, string text)
        {
            // Picks the other field for the comparison, so the same check works whichever field
            // was just edited.
            string comparePassword = (sender == InputFieldItem) ? InputFieldConfirm.text : InputFieldItem.text;
            comparePassword = (comparePassword != null) ? comparePassword.Trim() : comparePassword;

            // 检查密码
            string hintText = "";
            // An empty entry fails at once and returns before SetCheckResult, so the previous hint
            // stays on screen.
            if (string.IsNullOrEmpty(text))
            {
                m_IsCheckValid = DoStatus.Fail;
                return;
            }

            // 检查返回的密码是否有效
            m_IsCheckValid = RegisterInfoVerify.IsPasswordValid(text, out hintText).ToDoneOrFail();
            if (m_IsCheckValid.IsDone())
            {
                // 检查两次输入的密码是否正确
                m_IsCheckValid = SysImport.strIsEqual(comparePassword, text).ToDoneOrFail();
                // A mismatch shows the not-matching hint only when the other field has text; for
                // example, a valid password typed while the confirm field is still empty fails and
                // keeps whatever hint the rule check produced.
                if (!m_IsCheckValid.IsDone() &&! string.IsNullOrEmpty(comparePassword))
                {
                    hintText = GameMsgBase.csRegNotMatchPasswords;
                }
            }

            // 刷新提示
            SetCheckResult(m_IsCheckValid, hintText);
        }

        // 初始化
        public override void Init(CheckValidDelegate checkDelegate)
        {
            base.Init(checkDelegate);
            // Captured before any edit, so the end of an edit can restore the confirm field's
            // colour after the pointer-down highlight.
            m_DefaultConfirmColor = InputFieldConfirm.image.color;

            // 密码确认输入事件
            InputFieldConfirm.onEndEdit.AddListener(OnConfirmSubmitEvent);
            EngineImport.UnityImport.AddUIEventTrigger(InputFieldConfirm.gameObject, EventTriggerType.PointerDown, OnConfirmPointerDownEvent);
        }

        public void OnConfirmPointerDownEvent(BaseEventData eventData)
        {
            InputFieldConfirm.image.color = InputColor;
        }

        // 提交确认密码的输入
        public void OnConfirmSubmitEvent(string text)
        {
            // The trimmed text is written back into the field, so the value on screen and the
            // value that is compared are the same.
            text = (text != null) ? text.Trim() : text;
            InputFieldConfirm.text = text;
            InputFieldConfirm.image.color = m_DefaultConfirmColor;
            OnSubmitEvent(InputFieldConfirm, text);
        }

        protected override void OnSubmitEvent(string text)
        {
            // Mirrors OnConfirmSubmitEvent for the main field: restore the colour, trim, write
            // back, then run the shared two-field check.
            InputFieldItem.image.color = m_DefaultInputColor;
            text = (text != null) ? text.Trim() : text;
            InputFieldItem.text = text;
            OnSubmitEvent(InputFieldItem, text);
        }

        Color m_DefaultConfirmColor;
    }

    [System.Serializable]
    public class TAgreementItem
    {
        public Button BtnRefuse = null;
        public Button BtnAccept = null;
        public Text AgreementText = null;
        public void Init(UnityEngine.Events.UnityAction refusehDelegate, UnityEngine.Events.UnityAction accepthDelegate)
        {
            BtnRefuse.onClick.AddListener(refusehDelegate);
            BtnAccept.onClick.AddListener(accepthDelegate);
        }
        public void SetText(string text)
        {
            AgreementText.text = text;
            // Re-aligns the text to the top of its parent rect after every change, so a longer or
            // shorter agreement still starts at the top.
            EngineImport.UnityImport.SetTextTopAlign(AgreementText, AgreementText.transform.parent as RectTransform);
        }
    }

    /// <summary>
    /// 手机注册界面
    /// </summary>
    public class NewRegisterScenes : UnityEngine.MonoBehaviour
    {
        // HTTP 注册
        public RegisterComm RegWWW = null;
        // 注册页
        public GameObject[] PageItems = null;
        public GameObject AgreementPage = null;             // 用户协议页
        // 检查条目设置
        public TCheckItem CheckItemUser = null;
        public TPasswordItem CheckItemPassword = null;
        public TVerifyCodeItem CheckItemVerifyCode = null;
        /// <summary>
        /// Hidden in Awake together with ButtonVerifyCode1.
        /// </summary>
        public GameObject FirstButtonVerifyCode=null;   //第一页此button将获取验证码文字隐藏
        // 注册页1
        public Toggle ToggleOverSea = null;
        // 操作按钮
        public Button BtnPrev = null;
        public Button BtnNext = null;
        public Button BtnClose = null;
        //注册验证步骤(提交实名认证)
        public TCheckItem CheckItemIdentifer = null;
        public TCheckItem CheckItemRealName = null;
        public TVerifyCodeItem CheckItemVerifyCode_Page1 = null;
        public Button BtnAgreement = null;                  // 条款点击按钮
        public Toggle ToggleAgreement = null;               // 条款选择按钮
        public GameObject AgreementWarning = null;          // 条款未选中警告
        public GameObject ButtonVerifyCode1 = null;         //获取验证码第二个界面输入验证码是隐藏
        // 操作按钮
        public Button BtnPrev1 = null;
        public Button BtnNext1 = null;
        public Button BtnClose1 = null;
        public TAgreementItem AgreementItem = null;// 注册协议页
        public TRegisterNotification NotificationBox = null;// 注册结果

        public TNewRegisterGenericEvents StartEvents = new TNewRegisterGenericEvents();                 // 启动界面之后，主调方可以执行一些操作
        public TNewRegisterGenericEvents CancelEvents = new TNewRegisterGenericEvents();               // 注册取消之后，主调方可以执行一些操作
        public TNewRegisterResultEvents CompletionEvents = new TNewRegisterResultEvents();             // 注册成功之后，主调方执行一些动作

        // 注册页
        RegisterPage[] Pages = null;
        /// <summary>
        /// 0 for the first page and 1 for the second; -1 after a successful registration or after
        /// backing out of the first page. Its default of 0 is the page InitPages shows first.
        /// </summary>
        int activityIndex;							        // 当前注册页下标
        CanvasGroup m_CanvasGroup = null;
        RegisterInfoVerify m_regVerify;
        /// <summary>
        /// Animator bool on the first page that switches it between the oversea and normal layouts.
        /// </summary>
        private const string csOverseaState = "Oversea";

        /// <summary>
        /// Hides both verify-code buttons and caches the verifier, which Start then uses to build
        /// the check delegates.
        /// </summary>
        void Awake()
        {
            // 底下返回码及验证码处理
            if (FirstButtonVerifyCode != null) FirstButtonVerifyCode.SetActive(false);
            if (ButtonVerifyCode1 != null) ButtonVerifyCode1.SetActive(false);

            // 获取校验器
            m_regVerify = RegisterInfoVerify.Instance;
        }

        void Start()
        {
            BlurBackground blurBackground = GetComponentInChildren<BlurBackground>();
            if(blurBackground != null)
            {
                StartCoroutine(blurBackground.FadeIn(0.1f, null));
            }
            // 事件
            StartEvents.Invoke(this);

            // Makes sure the popup has a CanvasGroup, adding one when the prefab has none.
            m_CanvasGroup = GetComponent<CanvasGroup>();
            if (m_CanvasGroup == null)
            {
                m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            // 检查条目
            CheckItemUser.Init(new CheckValidDelegate(m_regVerify.VerifyUserName));
            CheckItemPassword.Init(new CheckValidDelegate(m_regVerify.VerifyPassword));
            // Both verify-code items share OnBtnRefeshCode, so a refresh from either page fetches
            // one code for both.
            CheckItemVerifyCode.Init(new TVerifyCodeDelegate(m_regVerify.VerifyCode), new UnityEngine.Events.UnityAction(OnBtnRefeshCode));

            // 海外版
            ToggleOverSea.onValueChanged.AddListener(OnToggleOverSeaValueChanged);
            // 按钮
            BtnPrev.onClick.AddListener(OnPrevPageClicked);
            BtnNext.onClick.AddListener(OnNextPageClicked);
            BtnClose.onClick.AddListener(OnBtnClose);

            //实名制
            CheckItemIdentifer.Init(new CheckValidDelegate(m_regVerify.VerifyIdentifer));
            CheckItemRealName.Init(new CheckValidDelegate(m_regVerify.VerifyRealName));

            CheckItemVerifyCode_Page1.Init(new TVerifyCodeDelegate(m_regVerify.VerifyCode), new UnityEngine.Events.UnityAction(OnBtnRefeshCode));
            BtnPrev1.onClick.AddListener(OnPrevPageClicked);
            BtnNext1.onClick.AddListener(OnNextPageClicked);
            BtnClose1.onClick.AddListener(OnBtnClose);
            BtnAgreement.onClick.AddListener(OnBtnAgreementClicked);
            AgreementItem.Init(OnRefuseAgreementPage, OnAccepteAgreementPage);
            ToggleAgreement.onValueChanged.AddListener(OnToggleAgreementValueChanged);

            NotificationBox.Init(OnRegFailure, OnRegSuccess);

            // Runs last because it needs every item initialised, and it indexes Pages[0] and
            // Pages[1], so PageItems must hold at least two pages.
            InitPages();
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        private void InitPages()
        {
            // 初始化验证标签
            OnBtnRefeshCode();

            // 重置注册页下标为0
            SetActivePage();
            // 1.3.3版打开校验码组件有一个注册失败
            SetOverSeaAnimator(ToggleOverSea.isOn);
            // 关闭注册协议
            AgreementPage.SetActive(false);
            // 关闭成功失败窗口
            NotificationBox.SetActive(false);
            // 页面的初始化
            Pages = new RegisterPage[PageItems.Length];
            // 每个界面检测item初始化
            for(int i=0;i<PageItems.Length;i++)
            {
                // One RegisterPage per PageItem; the items added below decide what Next checks on
                // each page.
                Pages[i] = new RegisterPage();
            }
            Pages[0].SetCheckItemEffective(CheckItemUser, true);
            Pages[0].SetCheckItemEffective(CheckItemPassword, true);
            // The page-0 verify code counts only when oversea is on; the toggle handler adds it or
            // removes it later.
            if (ToggleOverSea.isOn)
                Pages[0].SetCheckItemEffective(CheckItemVerifyCode, true);

            Pages[1].SetCheckItemEffective(CheckItemIdentifer, true);
            Pages[1].SetCheckItemEffective(CheckItemRealName, true);
            Pages[1].SetCheckItemEffective(CheckItemVerifyCode_Page1, true);

            UpdateAgreementWarning();
        }

        /// <summary>
        /// Keeps page 0's checked items in step with the toggle, and fetches a code only when the
        /// item has none, so toggling back and forth does not fetch again.
        /// </summary>
        private void OnToggleOverSeaValueChanged(bool isCheck)
        {
            SetOverSeaAnimator(isCheck);
            // 海外版选中
            Pages[0].SetCheckItemEffective(CheckItemVerifyCode, isCheck);
            // 选中时初始化（海外版选择，并且之前没有验证码时进行验证码的初始化）
            if (isCheck && !CheckItemVerifyCode.HasCode)
                OnBtnRefeshCode();
        }

        private void SetOverSeaAnimator(bool isOn)
        {
            // 1.3.3版打开校验码组件有一个注册失败
            CheckItemVerifyCode.SetIsUp(false);
            // The verify-code panel is put down before the state switch, so the new layout always
            // starts with it down; PageItems[0] must carry an Animator.
            PageItems[0].GetComponent<Animator>().SetBool(csOverseaState, isOn);
        }
        private void OnToggleAgreementValueChanged(bool isCheck)
        {
            UpdateAgreementWarning();
        }

        private void OnBtnRefeshCode()
        {
            // Both code items are cleared only when RegisterComm accepts the refresh request; the
            // new code arrives later in didReceiveRefreshVerifyCode.
            if (RegWWW.RefreshVerifyCode(didReceiveRefreshVerifyCode))
            {
                // 清空情况
                CheckItemVerifyCode.Clear();
                CheckItemVerifyCode_Page1.Clear();
            }
        }

        /// <summary>
        /// Shows the cached agreement at once, then asks the server for a newer version;
        /// didReceiveAgreementChanged swaps the text only while this page is still open.
        /// </summary>
        private void OnBtnAgreementClicked()
        {
            PageItems[1].SetActive(false);
            AgreementPage.SetActive(true);
            // 先用已有协议
            AgreementItem.SetText(UserAgreementArchive.Instance.Agreement);
            // 通知服务端发送协议
            RegWWW.UpdateUserAgreementVersion(didReceiveAgreementChanged);
        }
        private void OnRefuseAgreementPage()
        {
            // 拒绝
            AgreementPage.SetActive(false);
            // Setting isOn also raises onValueChanged when the value changes, so the warning is
            // refreshed through that listener as well as by the call below.
            ToggleAgreement.isOn = false;
            PageItems[1].SetActive(true);
            AgreementPage.SetActive(false);
            UpdateAgreementWarning();
        }
        private void OnAccepteAgreementPage()
        {
            // 同意
            AgreementPage.SetActive(false);
            ToggleAgreement.isOn = true;
            PageItems[1].SetActive(true);
            UpdateAgreementWarning();
        }
        private void UpdateAgreementWarning()
        {
            AgreementWarning.SetActive(!ToggleAgreement.isOn);
        }

        private GAImportLogin.RegisterPage GetGAPage()
        {
            // Any index above 0 reports the identification page; 0 and -1 both report
            // registration.
            if (activityIndex > 0)
                return GAImportLogin.RegisterPage.identification;
            return GAImportLogin.RegisterPage.registration;
        }
        private void OnBtnClose()
        {
            // Only reports the close and raises CancelEvents; this method itself neither hides nor
            // destroys the popup.
            GAImportLogin.CloseRegister(GetGAPage());
            CancelEvents.Invoke(this);
        }
        // 注册时上一步操作
        private void OnPrevPageClicked()
        {
            TextLog.writeLine(TLogType.ltAssert, "OnPrevPageClicked  activityIndex = " + activityIndex);
            GAImportLogin.RegisterPrev(GetGAPage());

            // 改变注册页下标
            activityIndex--;

            // Going back from page 1 to page 0 replays the oversea animator state; going back from
            // page 0 makes the index -1 and raises CancelEvents.
            if (activityIndex >= 0)
            {
                SetActivePage();
                if (activityIndex == 0)
                    SetOverSeaAnimator(ToggleOverSea.isOn);
            }
            else if (activityIndex < 0)
            {
                CancelEvents.Invoke(this);
            }
        }

        // 相应注册页是否条目有效
        private bool getPageIsValid(int index)
        {
            // Out-of-range indices, including -1 after success, count as invalid; page 1 also
            // needs the agreement ticked.
            if(index>=0 && index<PageItems.Length)
            {
                var ret = Pages[index].IsValid;
                if(1==index)
                {
                    // 第二页，必须勾选注册协议
                    ret = ret && ToggleAgreement.isOn;
                }
                return ret;
            }
            return false;
        }

        private bool getPageIsChecking(int index)
        {
            if (index >= 0 && index < PageItems.Length)
            {
                return Pages[index].IsChecking;
            }
            return false;
        }

        // 注册时下一步操作
        private void OnNextPageClicked()
        {
            TextLog.writeLine(TLogType.ltAssert, "OnNextPageClicked activityIndex = " + activityIndex);
            // Guards the index before the coroutine starts, so Next after a finished registration
            // (index -1) logs an error and does nothing.
            if (activityIndex < 0 || activityIndex >= PageItems.Length)
            {
                TextLog.writeLine(TLogType.ltError, "OnNextPageClicked Error: " + activityIndex);
                return;
            }
            StartCoroutine(OnNext());
        }

        IEnumerator OnNext()
        {
            if (getPageIsChecking(activityIndex))
            {
                // 表示正在检查中,检查中弹出“校验中”的水晶加载，时间限制5秒；
                int times = 50;
                Waiting.CreateInstance("校验中...");
                // The counter runs from 50 down through 0, so the loop waits at most 51 steps of
                // 0.1 seconds, about 5.1 seconds, then goes on to the validity check even if a
                // check is still pending.
                while (getPageIsChecking(activityIndex) && times >= 0)
                {
                    times--;
                    yield return new WaitForSeconds(0.1f);
                }
                Waiting.ClearInstance();
            }

            if (getPageIsValid(activityIndex))
            {
                GAImportLogin.RegisterNext(GetGAPage());
                // 海外用户是最后一条完成
                if (activityIndex == 0 && ToggleOverSea.isOn)
                {
                    // With oversea on, page 0 already holds a verify code, so registration is sent
                    // from page 0 and page 1 is skipped.
                    ProcessRegister();
                }
                // 为防止异形屏等无法显示隐私协议，可以点都注册继续
                else if (activityIndex + 1 >= PageItems.Length)
                {
                    // On the last page Next submits instead of moving on: at index 1 with two
                    // pages, 1 + 1 >= 2.
                    ProcessRegister();
                }
                else
                {
                    // Entering page 1 without a code fetches one.
                    activityIndex++;
                    SetActivePage();
                    // 如果没有验证吗，在这里进行验证的初始化
                    if (activityIndex == 1 && !CheckItemVerifyCode_Page1.HasCode)
                        OnBtnRefeshCode();
                }
            }
            else
            {
                TextLog.writeLine(TLogType.ltAssert, "OnNextPageClicked: Invalid.");
                // Focuses only the first invalid item; when page 1's items are valid but the
                // agreement is unticked, no item is invalid, so only the agreement warning shows.
                Pages[activityIndex].HintInvalidItem("请输入有效内容!");
            }
        }

        // 设置活跃的页面，只有一个页面活跃
        private void SetActivePage()
        {
            for (int i = 0; i < PageItems.Length;i++)
            {
                // With index -1 every page is hidden; only indices 0 and 1 report a page access.
                PageItems[i].SetActive(activityIndex == i);
            }
            switch (activityIndex)
            {
                case 0:
                    GAImportBase.AccessPage("registration");
                    break;
                case 1:
                    GAImportBase.AccessPage("identification");
                    break;
            }
        }

        // 提交注册信息
        private void ProcessRegister()
        {
             TRegisterData data = new TRegisterData();
             data.Clear();
             // 公共内容
             data.UserName = CheckItemUser.InputValue;
             // User name and password come from page 0 on both paths, so a page-1 submit sends
             // them along with the identity fields.
             data.Password = CheckItemPassword.InputValue;
             // 分页内容
             if (activityIndex== 0)
             {
                 // Page-0 submits send a fixed region code and sex, and the page-0 code token.
                 data.RegionCode = "43";
                 data.Sex = TSex.sxMale;
                 data.Token = CheckItemVerifyCode.Token;
             }
            // 如果是第二页的条件注册
             else if(activityIndex==1)
             {
                data.Identifer = CheckItemIdentifer.InputValue;
                data.RealName = CheckItemRealName.InputValue;
                // 第二页验证码
                data.Token = CheckItemVerifyCode_Page1.Token;
            }
            RegWWW.Register(data, didReceiveRegister);
            // The waiting popup opened here is closed in didReceiveRegister.
            Waiting.CreateInstance("正在连接，请稍后...");

        }

        /// <summary>
        /// Success sets the index to -1 and hides all pages before the notification shows; a
        /// failure keeps the index, so a retry resends the data of the same page.
        /// </summary>
        public void didReceiveRegister(TRegisterResult result)
        {
            Waiting.ClearInstance();
            if (result.isSucc)
            {
                // 完成
                activityIndex = -1;
                SetActivePage();
            }
            NotificationBox.SetActive(true);
            NotificationBox.SetRegisterResult(result);
        }

        // 用户协议修改
        public void didReceiveAgreementChanged(TAgreementData data)
        {
            // A reply that arrives after the agreement page has closed is ignored.
            if (AgreementPage.activeSelf)
            {
                if (data.changed)
                {
                    AgreementItem.SetText(data.text);
                }
            }
        }

        //验证码按钮 控制验证码的图片显示（单击发送验证码后显示，可以在单击获取验证码刷新，发送验证码后隐藏）
        public void OnFirstVerifyCodeButtonClicked()
        {
            CheckItemVerifyCode.SetIsUp(true);
        }

        public void OnSecondVerifyCodeButtonClicked()
        {
            CheckItemVerifyCode_Page1.SetIsUp(true);
        }

        // 收到返回码
        public void didReceiveRefreshVerifyCode(TCodeData data)
        {
            // 分页传递进去
            CheckItemVerifyCode.SetData(data);
            // Both items get the same code data, because one refresh serves both pages.
            CheckItemVerifyCode_Page1.SetData(data);
        }

        /// <summary>
        /// Hides the box; with retry it resubmits the current inputs through ProcessRegister, and
        /// without retry it only hides the box.
        /// </summary>
        public void OnRegFailure(bool isRetry)
        {
            NotificationBox.SetActive(false);
            // 点击重试按钮
            if (isRetry)
            {
                ProcessRegister();
            }
        }

        public void OnRegSuccess(TRegAction action, TRegisterResult result)
        {
            NotificationBox.SetActive(false);
            // 事件处理
            CompletionEvents.Invoke(this, action, result);
        }

        /// <summary>
        /// Returns null without creating anything when registerUrl is empty; otherwise it
        /// configures the popup's own RegisterComm component with the sign, device id and URLs.
        /// </summary>
        public static NewRegisterScenes createRegister(string gameSign, string udid, string registerUrl, string agreementUrl, string fetchCodeUrl)
        {
            if (string.IsNullOrEmpty(registerUrl))
            {
                TextLog.writeLine(TLogType.ltError, "registerUrl is empty!");
                return null;
            }           
            NewRegisterScenes register = PopupConfig.Instance.InstantiatePopup<NewRegisterScenes>(null);
            RegisterComm wwwCommunication = register.GetComponent<RegisterComm>();

            // 设置参数

            wwwCommunication.GameSign = gameSign;
            wwwCommunication.UDID = udid;
            wwwCommunication.RegisterUrl = registerUrl;
            wwwCommunication.AgreementUrl = agreementUrl;
            wwwCommunication.FetchCodeUrl = fetchCodeUrl;

            return register;
        }

        /// <summary>
        /// Drops the comm reference, destroys the popup and asks Unity to unload assets that are no
        /// longer referenced.
        /// </summary>
        public static void closeRegister(NewRegisterScenes sender)
        {
            sender.RegWWW = null;
            UnityEngine.Object.Destroy(sender.gameObject);
            UnityEngine.Resources.UnloadUnusedAssets();
        }  
    }

    /// <summary>
    /// A single result box with success and failure panels; its four buttons call the two callbacks
    /// passed to Init.
    /// </summary>
    [System.Serializable]
    public class TRegisterNotification
    {
        public GameObject NotificationBox = null;     // Box
        public GameObject NotificationSuccess = null;     // 成功
        public GameObject NotificationFailure = null;        // 失败
        public Button BtnRetry = null;              // 重试按钮
        public Button BtnLogin = null;              // 登陆按钮
        public Button BtnSuccessClose = null;       // 关闭成功按钮
        public Button BtnFailureClose = null;       // 关闭失败按钮
        public Text TextSuccess = null;             // 成功提示文本
        public Text TextFailure = null;             // 失败提示文本

        /// <summary>
        /// The last result given to SetRegisterResult; the login and success-close buttons pass it
        /// back, so SetRegisterResult must run before either of them is pressed.
        /// </summary>
        TRegisterResult m_Result;
        UnityEngine.Events.UnityAction<bool> m_FailureAction = null;
        UnityEngine.Events.UnityAction<TRegAction, TRegisterResult> m_SuccessAction = null;


        /// <summary>
        /// Must run before any button is pressed, because the handlers call the stored delegates
        /// without a null check.
        /// </summary>
        public void Init(UnityEngine.Events.UnityAction<bool> failureAction, UnityEngine.Events.UnityAction<TRegAction, TRegisterResult> successAction)
        {
            BtnRetry.onClick.AddListener(OnBtnRetry);
            BtnFailureClose.onClick.AddListener(OnBtnFailureClose);
            BtnLogin.onClick.AddListener(OnBtnLogin);
            BtnSuccessClose.onClick.AddListener(OnBtnSuccessClose);
            // 从外面传入的事件
            m_FailureAction = failureAction;
            m_SuccessAction = successAction;
        }

        public void SetRegisterResult(TRegisterResult result)
        {
            m_Result = result;
            NotificationSuccess.SetActive(result.isSucc);
            NotificationFailure.SetActive(!result.isSucc);
            if (result.isSucc)
            {
                TextSuccess.text = result.message;
                GAImportBase.AccessPage("registerSucc");
            }
            else
            {
                TextFailure.text = result.message;
            }
        }

        public void SetActive(bool isActive)
        {
            NotificationBox.SetActive(isActive);
        }

        private void OnBtnRetry()
        {
            m_FailureAction(true);
        }
        private void OnBtnFailureClose()
        {
            m_FailureAction(false);
        }
        private void OnBtnLogin()
        {
            GAImportLogin.LoginOnRegSucc();
            // Login reports raAutoLogin; success-close reports raNothing. Both pass the stored
            // result.
            m_SuccessAction(TRegAction.raAutoLogin, m_Result);
        }

        private void OnBtnSuccessClose()
        {
            GAImportLogin.CloseRegister(GAImportLogin.RegisterPage.registerSucc);
            m_SuccessAction(TRegAction.raNothing, m_Result);
        }
    }

    /// <summary>
    /// Concrete subclasses of the generic UnityEvent, so Unity can serialize them and show them in
    /// the inspector.
    /// </summary>
    [System.Serializable]
    public class TNewRegisterGenericEvents : UnityEngine.Events.UnityEvent<NewRegisterScenes>
    {
    }

    [System.Serializable]
    public class TNewRegisterResultEvents : UnityEngine.Events.UnityEvent<NewRegisterScenes, TRegAction, TRegisterResult>
    {
    }

    // 每页页面检测项目的有效性和检测项的动态增减
    [System.Serializable]
    public class RegisterPage
    {
        /// <summary>
        /// Kept in the order the items were added; HintInvalidItem picks the first invalid item in
        /// this order.
        /// </summary>
        List<TCheckItem> Items = new List<TCheckItem>();

        /// <summary>
        /// A page with no items counts as valid.
        /// </summary>
        public bool IsValid
        {
            get{
                foreach (var item in Items)
                {
                    if (!item.IsValid)
                        return false;
                }
                return true;
            }
        }

        public bool IsChecking
        {
            get
            {
                foreach (var item in Items)
                {
                    if (item.IsChecking)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Adding an item twice has no effect, and removing an item that is absent does nothing, so
        /// repeated toggling never duplicates an item.
        /// </summary>
        public void SetCheckItemEffective(TCheckItem item, bool isEffective)
        {
            int index = Items.IndexOf(item);
            if (isEffective)
            {
                if (index < 0)
                    Items.Add(item);
            }
            else
            {
                if (index >= 0)
                    Items.RemoveAt(index);
            }
        }

        /// <summary>
        /// Stops at the first invalid item, focusing its input field and showing the error there;
        /// does nothing when every item is valid.
        /// </summary>
        public void HintInvalidItem(string error)
        {
            foreach (var item in Items)
            {
                if (!item.IsValid)
                {
                    item.InputFieldItem.ActivateInputField();
                    item.SetInvalidHint(error);
                    return;
                }
            }
        }
    }
}
