// Tests for src/Components folders Activity..Login and the Components root files:
// login through the data center, the data base updater, honor levels; the login box with its register and third-party
// login.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Components;
using Common;
using Components.Avatar;
using Components.DataCenter;
using Components.GameEntrance;
using Components.HonorLevel;
using Components.User;
using Components.Network;
using GameBase;
using Nornerio.Bamboo.PubSub;
using Nornerio.Bamboo.Authorization;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using ErrorReason = Nornerio.Bamboo.Authorization.ErrorReason;
using UniRx;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests for login, the data updater and lobby components. Each test that needs the network starts
/// a local HttpListener and points the static server addresses at it, and tests that change static
/// addresses or the signed-in user put them back in finally blocks. Async work runs only when the
/// test pumps EngineLoop frames through Run, Until or RunFrames. App.database, App.dataUpdater, the
/// engine loop and static singletons cleared by reflection are shared by every test. The rest
/// checks the updater's store and announcements, honor level signs, avatar item choice, the game
/// entrance list and the address editor.
/// </summary>
public class ComponentsDTests
{
    /// <summary>The sign-in server on this machine: answers each request with (status, body).</summary>
    sealed class SignInServer : IDisposable
    {
        /// <summary>
        /// Closing this listener in Dispose makes the pending GetContextAsync throw, which ends the
        /// serving loop below.
        /// </summary>
        readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Each request is recorded as its path, a space and its body, in arrival order. Tests
        /// split on the first space to get the path.
        /// </summary>
        public readonly List<string> Seen = new List<string>();
        /// <summary>
        /// This is read for each request, so a test can switch from a refusal to success between
        /// two clicks on the same server.
        /// </summary>
        public int Status = 200;
        /// <summary>
        /// This is the fallback body, used when Answers is null or returns null.
        /// </summary>
        public string Answer = "{}";
        /// <summary>Where set, the answer to each request by what was seen of it (its path and body), else Answer.</summary>
        public Func<string, string> Answers;

        /// <summary>
        /// The constructor picks a free loopback port and starts listening on it. It then points
        /// TokenManager.ServerAddress there and serves requests on a pool thread until disposed.
        /// </summary>
        public SignInServer()
        {
            // Port 0 lets the OS choose a free port. The probe is stopped straight away so the
            // HttpListener can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            // This address is static and outlives the server. Each test creates a new server,
            // which sets it again.
            TokenManager.ServerAddress = $"http://127.0.0.1:{port}";
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // Closing the listener while awaiting throws here, and returning ends the task
                    // without an unobserved fault.
                    try { ctx = await _listener.GetContextAsync(); } catch { return; }
                    // For a password login this reads like "/token
                    // grant_type=password&username=...", which is what the login test matches with
                    // StartsWith.
                    var seen = ctx.Request.Url.AbsolutePath + " " + new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    lock (Seen)
                    {
                        // The list is written under its lock because this runs on a pool thread
                        // while the test thread reads it.
                        Seen.Add(seen);
                    }
                    // Answers is given the same recorded text, so routing can depend on both the
                    // path and the body.
                    var bytes = Encoding.UTF8.GetBytes(Answers?.Invoke(seen) ?? Answer);
                    // The status is set before the body is written, because the headers go out
                    // with the first write.
                    ctx.Response.StatusCode = Status;
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });
        }

        public void Dispose() => _listener.Close();
    }

    /// <summary>
    /// Run pumps engine frames on the test thread until the task ends or 10 s pass, since the
    /// task's continuations run only on those frames. It asserts completion and returns the
    /// faulting exception unwrapped from the AggregateException, or null on success.
    /// </summary>
    static Exception Run(Task task)
    {
        var until = DateTime.UtcNow.AddSeconds(10);
        while (!task.IsCompleted && DateTime.UtcNow < until)
        {
            EngineLoop.Frame();
            // The 1 ms sleep leaves time for the HTTP reply to arrive between frames.
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(task.IsCompleted, "no answer");
        return task.Exception?.InnerException;
    }

    /// <summary>
    /// StartLogin resets the loop first, then binds the proxy delegate and the updater, then starts
    /// the server, which sets the address. It returns the server so callers can dispose it with
    /// using.
    /// </summary>
    static SignInServer StartLogin()
    {
        EngineLoop.Reset();
        HttpProxy.CommDelegate = BestHttpProxy.RequestDelegate; // as MainScene sets it
        App.dataUpdater.Init(App.database);                      // as App.Init binds it
        return new SignInServer();
    }

    [Fact]
    public void LoginGoesToTheSignInServerOnThisMachineAndTheDataCenterAnnouncesTheUserOnce()
    {
        using var server = StartLogin();
        server.Answer = "{\"access_token\":\"tok-1\"}";
        // A random suffix makes the name differ from any user signed in earlier, so the change of
        // LoginUser can be observed.
        var user = "ann-" + Guid.NewGuid().ToString("N").Substring(0, 6);
        var announced = new List<string>();
        using var sub = App.database.LoginUserChanged.Subscribe(announced.Add);

        var login = TLoginInfo.BuildWithPwd(user, "pw");
        // The same login is synced twice. Both syncs reach the server (two requests seen), but the
        // user is announced only once because it does not change the second time.
        Assert.Null(Run(App.dataUpdater.SyncUserToken(login)));
        Assert.Null(Run(App.dataUpdater.SyncUserToken(login)));

        Assert.Equal(user, App.database.LoginUser.userName);
        Assert.Equal(user, App.database.CurrentUsername);
        Assert.Equal(new[] { user }, announced);
        Assert.Equal(2, server.Seen.Count);
        // The first request is a form-encoded password grant carrying the MD5 that TLoginInfo
        // derives. StartsWith allows further fields after it.
        Assert.StartsWith("/token grant_type=password&username=" + user + "&password=" + login.PasswordMD5, server.Seen[0]);
    }

    /// <summary>
    /// The first two cases map the error body's code to a reason. The third is a 200 with no
    /// access_token, which still fails, with Unknown.
    /// </summary>
    [Theory]
    [InlineData(401, "{\"error\":\"invalid-credential\"}", ErrorReason.InvalidCredential)]
    [InlineData(403, "{\"error\":\"locked-user\"}", ErrorReason.LockedUser)]
    [InlineData(200, "{}", ErrorReason.Unknown)]
    public void ARefusedLoginLeavesTheDataCenterAsItWas(int status, string answer, ErrorReason reason)
    {
        using var server = StartLogin();
        server.Status = status;
        server.Answer = answer;
        // This may be the default, empty user if nobody is signed in.
        var before = App.database.LoginUser.userName;
        var announced = new List<string>();
        using var sub = App.database.LoginUserChanged.Subscribe(announced.Add);

        var error = Run(App.dataUpdater.SyncUserToken(TLoginInfo.BuildWithPwd("mallory", "bad")));

        // The task faults with AuthFailedException itself, since Run unwraps the aggregate.
        var refused = Assert.IsType<AuthFailedException>(error);
        Assert.Equal(reason, refused.Error);
        Assert.Equal(status, refused.ResponseCode);
        Assert.Equal(before, App.database.LoginUser.userName);
        Assert.Empty(announced);
    }

    // The lobby's login box: the login view of the player's Home scene, shown by the lobby's own login controller as its
    // switch-user button shows it (through the view-model pubsub); the calls start on the player's thread. Where an
    // earlier test's reset ended the start's lobby, the lobby is built again as the player builds it.
    static Components.Login.LoginView ShowLoginBox()
    {
        // Passing true also finds inactive objects, since the login view stays hidden until it is
        // shown.
        var view = UnityEngine.Object.FindObjectOfType<Components.Login.LoginView>(true);
        // The Home scene is rebuilt when either the view or the Home scene controller is gone.
        if (view == null || App.controllerHub.GetSceneController(SceneType.Home) == null)
        {
            EngineLoop.Reset();
            StartTests.TheGlobalScene();
            // Logging is silenced while the scene loads and restored in finally, even if loading
            // throws.
            bool logWasOn = Debug.unityLogger.logEnabled;
            Debug.WriteToConsole = false;
            try
            {
                Player.Scenes.Install();
                // Clearing SceneLoader's private static instance makes Instance build a fresh
                // loader over the scene table installed just above.
                typeof(SceneLoader).GetField("m_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
                SceneLoader.Instance.Load(SceneType.Home);
                // Ten frames let the Home scene load and register its controller.
                EngineLoop.RunFrames(10);
            }
            finally
            {
                Debug.unityLogger.logEnabled = logWasOn;
                Debug.WriteToConsole = true;
            }
            view = UnityEngine.Object.FindObjectOfType<Components.Login.LoginView>(true);
        }
        // This makes awaits in the view's code resume on the engine loop's context, which the test
        // pumps on this thread.
        System.Threading.SynchronizationContext.SetSynchronizationContext(EngineLoop.Context);
        var home = Assert.IsType<Components.HomeScene.HomeSceneController>(App.controllerHub.GetSceneController(SceneType.Home));
        home.loginCtrler.ShowLogin();
        // Three frames let the pubsub deliver the model that activates the view.
        EngineLoop.RunFrames(3);
        Assert.True(view.gameObject.activeSelf);
        return view;
    }

    /// <summary>
    /// Click finds the child by name or path and invokes the button's onClick directly, with no
    /// input events. A missing child throws a NullReferenceException.
    /// </summary>
    static void Click(Component popup, string button) =>
        popup.transform.Find(button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

    /// <summary>
    /// Until pumps at most 2000 frames with a 1 ms sleep each and returns without asserting. The
    /// caller's next assertion reports a timeout.
    /// </summary>
    internal static void Until(Func<bool> done)
    {
        for (int i = 0; i < 2000 && !done(); i++)
        {
            EngineLoop.Frame();
            System.Threading.Thread.Sleep(1);
        }
    }

    [Fact]
    public void TheLoginBoxRefusesAnEmptyNameShowsTheRefusalBoxForAWrongPasswordAndSignsInWithTheRightOne()
    {
        StartTests.RunTheStartOnce();
        using var server = StartLogin();
        // The snapshot is taken before any login, so the finally block can undo the sign-in and
        // the archive write.
        var restore = KeepTheLogin();
        var view = ShowLoginBox();
        UnityEngine.UI.InputField Field(string name) => view.transform.Find(name).GetComponent<UnityEngine.UI.InputField>();
        try
        {
            Click(view, "BtnLogin");   // no name: the box refuses it, nothing is sent
            Assert.Equal(GameMsgBase.csRegEmptyUser, view.transform.Find("TextResult").GetComponent<UnityEngine.UI.Text>().text);

            var user = "ann-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Field("UserName").text = user;
            EngineLoop.RunFrames(3);
            Field("Password").text = "wrong";
            // A 401 with this body maps to InvalidCredential, as in the theory above, and the box
            // shows it in a ConfirmationBox.
            server.Status = 401;
            server.Answer = "{\"error\":\"invalid-credential\"}";
            Click(view, "BtnLogin");
            Until(() => UnityEngine.Object.FindObjectOfType<ConfirmationBox>() != null);
            var box = UnityEngine.Object.FindObjectOfType<ConfirmationBox>();
            Assert.Equal("用户名或密码错误，请重试！", box.TextMessage.text);
            // No Waiting indicator should be left behind once the refusal is shown.
            Assert.Null(UnityEngine.Object.FindObjectOfType<Waiting>());
            // The box is dismissed before the retry with the right password.
            box.BtnOK.onClick.Invoke();

            server.Status = 200;
            server.Answer = "{\"access_token\":\"tok-1\"}";
            Field("Password").text = "right";
            Click(view, "BtnLogin");
            Until(() => App.database.LoginUser.userName == user);
            Assert.False(view.gameObject.activeSelf);
            // Only the first two requests are checked, because the data sync after the login may
            // send more.
            Assert.Equal(new[] { "/token", "/token" }, server.Seen.Select(r => r.Split(' ')[0]).Take(2));
            Assert.NotEqual(server.Seen[0], server.Seen[1]);   // the two passwords
            Until(() => UnityEngine.Object.FindObjectOfType<Waiting>() == null);   // the data sync after it ends
        }
        finally
        {
            restore();
        }
    }

    // What a login changes, put back as it was: no user signed in, and the archive (the login keeps the user as the last one).
    static Action KeepTheLogin()
    {
        // The login writes the last user into this archive file.
        var archive = Path.Combine(Application.persistentDataPath, "GameArchive.dat");
        // When no archive existed, null is kept so the restore deletes the file the login created.
        var archived = File.Exists(archive) ? File.ReadAllBytes(archive) : null;
        return () =>
        {
            // Setting LoginUser to its default through reflection leaves no user signed in.
            typeof(GlobalDataCenter).GetProperty("LoginUser").SetValue(App.database, default(TLoginInfo));
            if (archived != null) File.WriteAllBytes(archive, archived); else File.Delete(archive);
            // The file is restored first and then GameArchive's private readDatas is called, so
            // the in-memory archive matches the file again.
            typeof(GameArchive).GetMethod("readDatas", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(App.gameArchive, null);
        };
    }

    [Fact]
    public void TheLoginBoxsRegisterOpensTheRegisterPopupWhichFetchesItsCheckCodeAndClosesBackToTheLoginBox()
    {
        StartTests.RunTheStartOnce();
        using var server = StartLogin();
        // The account server address is static. It is saved, pointed at the local server, and put
        // back in finally.
        var account = Components.ResetPassword.ResetPasswordComm.AccountServer;
        Components.ResetPassword.ResetPasswordComm.AccountServer = TokenManager.ServerAddress;
        PopupConfig.LoadScene(SceneType.Home);   // the lobby's popups, as loading the lobby loads them
        var view = ShowLoginBox();
        try
        {
            Click(view, "BtnRegister");
            // The popup is looked up right after the click, before any frame, and is kept for the
            // close check below.
            var register = UnityEngine.Object.FindObjectOfType<Components.Register.NewRegisterScenes>();
            Until(() => server.Seen.Exists(r => r.StartsWith("/vcode/fetch-yzm")));
            Assert.Contains(server.Seen, r => r.StartsWith("/vcode/fetch-yzm"));
            Assert.False(view.gameObject.activeSelf);

            register.BtnClose.onClick.Invoke();
            EngineLoop.RunFrames(3);
            // Unity's == treats a destroyed object as null, so this passes only if closing
            // destroyed the popup.
            Assert.True(register == null);
            Assert.True(view.gameObject.activeSelf);
        }
        finally
        {
            Components.ResetPassword.ResetPasswordComm.AccountServer = account;
        }
    }

    [Fact]
    public void TheLoginBoxsResetPasswordShowsTheMailTipAndGoesFromTheUserNameThroughTheSmsCodeAndANewPasswordToTheLogin()
    {
        StartTests.RunTheStartOnce();
        using var server = StartLogin();
        var account = Components.ResetPassword.ResetPasswordComm.AccountServer;
        Components.ResetPassword.ResetPasswordComm.AccountServer = TokenManager.ServerAddress;
        var restore = KeepTheLogin();
        var user = "ann-" + Guid.NewGuid().ToString("N").Substring(0, 6);
        // The first matching branch wins. For example, "/mobile-reset-pwd
        // {...\"vercode\":\"654321\"}" passes the first four tests, contains "vercode" but not
        // 123456, and so gets the wrong-code message. A password request with no "password" key
        // gets the masked mobile number, and one with it gets {}.
        server.Answers = seen =>   // the account server: by path and what the body asks
            seen.StartsWith("/token ") ? "{\"access_token\":\"tok-1\"}"
            : seen.Contains("check-vercode") ? "{\"valid?\":true}"
            : seen.Contains("find-password") ? "{\"message\":\"success\",\"active-time-out\":\"24h\"}"
            : !seen.Contains("/mobile-reset-pwd ") ? (seen.Contains("\"password\"") ? "{}" : "{\"mobile\":\"138****0000\"}")
            : !seen.Contains("\"vercode\"") ? "{\"active-time-out\":60000}"
            : seen.Contains("123456") ? "{}" : "{\"msg\":\"wrong code\"}";
        T Shown<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();
        UnityEngine.UI.InputField Field(Component step, string name) => step.transform.Find(name).GetComponent<UnityEngine.UI.InputField>();
        string Text(Component step, string name) => step.transform.Find(name).GetComponent<UnityEngine.UI.Text>().text;
        try
        {
            var view = ShowLoginBox();
            Field(view, "UserName").text = user;
            // The name typed in the login box is carried into the reset flow, as the assertion on
            // the UserName step checks later.
            Click(view, "BtnResetPassword");
            EngineLoop.RunFrames(3);
            Assert.False(view.gameObject.activeSelf);
            Click(Shown<Components.ResetPassword.ResetPasswordInputUserName>(), "BtnResetByMail");
            EngineLoop.RunFrames(3);
            var mail = Shown<Components.ResetPassword.ResetPasswordInputMail>();
            Field(mail, "Mail").text = user + "@163.com";
            Field(mail, "VerifyCode").text = "m41l";
            Click(mail, "BtnNext");
            // The mail step's next request contains find-password, and its 24h answer is shown as
            // the effect time.
            Until(() => Shown<Components.ResetPassword.ResetPasswordOpenMailTip>() != null);
            var tip = Shown<Components.ResetPassword.ResetPasswordOpenMailTip>();
            Assert.Equal(user + "@163.com", Text(tip, "MailAddr"));
            Assert.Equal("24h", Text(tip, "EffectTime"));
            Click(tip, "BtnClose");

            // Closing the tip leaves no login box shown, so it is shown again for the phone route.
            view = ShowLoginBox();
            Field(view, "UserName").text = user;
            Click(view, "BtnResetPassword");
            EngineLoop.RunFrames(3);
            var step = Shown<Components.ResetPassword.ResetPasswordInputUserName>();
            Assert.Equal(user, Field(step, "UserName").text);
            Field(step, "VerifyCode").text = "c0de";
            Click(step, "BtnNext");
            Until(() => Shown<Components.ResetPassword.ResetPasswordInputSMSVerifyCode>() != null);
            // The user-name step posts to a path ending in the user name, with the check code in
            // the JSON body. Its body has no "password" key, so the masked mobile number comes
            // back.
            Assert.Contains(server.Seen, r => r.StartsWith("/user-inter/password/" + user + " {") && r.Contains("c0de"));
            var sms = Shown<Components.ResetPassword.ResetPasswordInputSMSVerifyCode>();
            Assert.Equal("138****0000", Text(sms, "PhoneNum"));
            Click(sms, "BtnGetVerifyCode");
            Until(() => Text(sms, "BtnGetVerifyCode/Cooldown") != "");
            // A cooldown of 60000 is shown as "60s".
            Assert.Equal("60s", Text(sms, "BtnGetVerifyCode/Cooldown"));

            Field(sms, "VerifyCode").text = "654321";
            Click(sms, "BtnNext");
            Until(() => Text(sms, "ErrorTip") != "");
            Assert.Equal("wrong code", Text(sms, "ErrorTip"));   // refused: the step stays
            Field(sms, "VerifyCode").text = "123456";
            Click(sms, "BtnNext");
            Until(() => Shown<Components.ResetPassword.ResetPasswordNewPassword>() != null);
            // On success the code step is hidden and the new-password step is shown.
            Assert.False(sms.gameObject.activeSelf);
            var password = Shown<Components.ResetPassword.ResetPasswordNewPassword>();
            Assert.Equal(user, Text(password, "UserName"));
            Field(password, "Password").text = "n3w";
            Click(password, "BtnNext");
            Until(() => Shown<Components.ResetPassword.ResetPasswordSuccByPhoneWindow>() != null);
            // The final reset request carries both the new password and the accepted code.
            Assert.Contains(server.Seen, r => r.StartsWith("/user-inter/password/" + user + " {") && r.Contains("n3w") && r.Contains("123456"));
            var done = Shown<Components.ResetPassword.ResetPasswordSuccByPhoneWindow>();
            Assert.Equal(user, Text(done, "UserName"));
            Click(done, "BtnLogin");
            Until(() => App.database.LoginUser.userName == user);
            Assert.False(done.gameObject.activeSelf);
            // The login after the reset sends the MD5 of the new password, built the same way
            // TLoginInfo builds it for any login.
            Assert.Contains(server.Seen, r => r.StartsWith("/token ") && r.Contains("username=" + user + "&password=" + TLoginInfo.BuildWithPwd(user, "n3w").PasswordMD5));
            Until(() => UnityEngine.Object.FindObjectOfType<Waiting>() == null);   // the data sync after it ends
        }
        finally
        {
            // The OAuth or account address is restored before the login snapshot, each undoing
            // what this test set.
            Components.ResetPassword.ResetPasswordComm.AccountServer = account;
            restore();
        }
    }

    [Fact]
    public void ThirdPartyLoginOpensItsQrPageInTheAppsBrowserAndLeavingItEndsCancelledInAMessageBox()
    {
        StartTests.RunTheStartOnce();
        using var server = StartLogin();
        var oauth = Components.Login.ThirdLoginComm.OAuthServer;
        Components.Login.ThirdLoginComm.OAuthServer = TokenManager.ServerAddress;
        // Every request gets this body. The URL, with its percent-encoded redirect, must reach the
        // browser unchanged.
        server.Answer = "{\"url\":\"http://127.0.0.1/qr?redirect_uri=http%3A%2F%2F127.0.0.1%2Fback\"}";
        var view = ShowLoginBox();
        try
        {
            Click(view, "BtnRegisterWithWechat");
            var browser = Components.Browser.InnerBrowser.Instance;
            // A non-null Title is taken as the sign that the page has loaded.
            Until(() => browser.Title != null);
            Assert.Equal("http://127.0.0.1/qr?redirect_uri=http%3A%2F%2F127.0.0.1%2Fback", browser.Browser.Url);
            // The first request asks the OAuth server for the login URL.
            Assert.StartsWith("/oauth/third-login-url", server.Seen[0]);

            // Leaving the browser through its back button makes the login end as cancelled.
            browser.OnClickBack();
            Until(() => UnityEngine.Object.FindObjectOfType<MessageBox>() != null);
            Assert.Equal("取消了微信授权操作", UnityEngine.Object.FindObjectOfType<MessageBox>().TextMessage.text);
            Assert.Null(UnityEngine.Object.FindObjectOfType<Waiting>());
            // After the cancel the login box is still shown.
            Assert.True(view.gameObject.activeSelf);
        }
        finally
        {
            Components.Login.ThirdLoginComm.OAuthServer = oauth;
        }
    }

    [Fact]
    public void UpdaterStoresAUsersInfoAndAnnouncesIt()
    {
        EngineLoop.Reset();
        App.dataUpdater.Init(App.database);
        var user = "bob-" + Guid.NewGuid().ToString("N").Substring(0, 6);
        var seen = new List<UserPropInfo>();
        using var sub = App.dataUpdater.UserPropInfoEvent.Subscribe(seen.Add);

        var info = new UserPropInfo { userName = user, wuxing = 12, honorLevel = 3 };
        // The info is stored under its user name and announced without pumping any frame; the
        // assertions follow at once.
        App.dataUpdater.UpdateUserPropInfo(info);

        var stored = App.database.UserInfos[user];
        Assert.Same(info, stored.UserInfo);
        Assert.True(stored.IsUserInfoContainsAll);
        Assert.Same(info, Assert.Single(seen));
        // A stored, complete profile is answered from the data center without a request.
        UserPropInfo cached = null;
        // The value is set inside Subscribe with no frame pumped, so the observable emits
        // synchronously from the store.
        App.dataUpdater.GetOrSyncUserInfo(user).Subscribe(i => cached = i);
        Assert.Same(info, cached);
    }

    [Theory]
    [InlineData(0, new long[] { 0, 0, 0 })]
    [InlineData(37, new long[] { 2, 2, 1 })]
    [InlineData(124, new long[] { 4, 4, 4 })]
    [InlineData(130, new long[] { 0, 1, 5 })]
    public void HonorLevelCountsItsSignsInStepsOfFiveWithTheTopSignUnbounded(long level, long[] signs)
    {
        // Signs count in base five from the lowest: 37 = 1·25 + 2·5 + 2 gives {2,2,1}, and 124 =
        // 4·25 + 4·5 + 4 gives {4,4,4}. For 130 = 5·25 + 1·5 + 0 the top sign reaches 5, since it
        // has no upper bound.
        var model = new UserPropInfo { userName = "cy", honorLevel = level, honorExperience = 7, honorExpToUpgrade = 10 }
            .GetHonorLevelModel();

        Assert.Equal(signs, model.LevelSigns);
        Assert.Equal(level, model.Level);
        // With experience 7 and 10 to upgrade, the difference is 3.
        Assert.Equal(3, model.ExpToUpgrade - model.Exp);
    }

    /// <summary>
    /// The default of -1 is used for items the assertions treat as never expiring. CreatedMs is set
    /// relative to the prop server's clock.
    /// </summary>
    static UserItem Dress(StoredItemType type, string id, long createdMs, long durationMs = -1) =>
        new UserItem { Seed = new UserSimpleItemSeed { RawType = type, Id = id, LimitDurationMs = durationMs }, CreatedMs = createdMs };

    [Fact]
    public void AvatarWearsTheNewestValidDressItemOfEachTypeFromTheUsersData()
    {
        EngineLoop.Reset();
        App.dataUpdater.Init(App.database);
        // The scene data is set before NowMsInPropSvr is read, and every item's age is measured
        // from that value.
        App.dataUpdater.UpdateNowSceneData(new UserScene { SceneType = SceneType.Home }); // as the home scene does
        var now = App.database.NowMsInPropSvr;
        var info = new UserPropInfo
        {
            userName = "dee",
            avatarGender = StoredAvatarGenderType.Female,
            items = new[]
            {
                Dress(StoredItemType.Wardrobe_Hair, "femaleGeneric.hair_3.mat2", now - 2000),
                Dress(StoredItemType.Wardrobe_Hair, "femaleGeneric.hair_5.mat1", now - 1000),
                Dress(StoredItemType.Wardrobe_Face, "femaleGeneric.face_1.mat3", now - 1000),
                Dress(StoredItemType.Wardrobe_Clothes, "femaleGeneric.cloth_9.mat1", now - 5000, 1000),
                Dress(StoredItemType.Wardrobe_Trousers, "maleGeneric.pants_2.mat1", now - 1000),
            }
        };

        // Of the two hairs, the one created at now-1000 wins. The clothes were created 5000 ms ago
        // with a 1000 ms limit, so they expired at now-4000 and the default is worn. The pants
        // belong to the male character, so the female default is kept.
        var set = info.GetAvatarItemSet(App.database);

        string Worn(AvatarCategory c) => set[c].character + "." + set[c].meshId + "." + set[c].matId;
        Assert.Equal("femaleGeneric.hair_5.mat1", Worn(AvatarCategory.Hair));  // the newest hair
        Assert.Equal("femaleGeneric.skin_1.mat3", Worn(AvatarCategory.Skin));  // a face is worn as skin
        Assert.Equal("femaleGeneric.cloth_7.mat2", Worn(AvatarCategory.Cloth)); // expired: the default
        Assert.Equal(AvatarItemSet.MakeDefault(GameBase.TSex.sxFemale)[AvatarCategory.Pants], set[AvatarCategory.Pants]); // another character's
    }

    /// <summary>The entrance list view's place on the view PubSub: keeps what it is given.</summary>
    sealed class EntranceListView : ISubscriber<GameEntranceListViewModel>
    {
        public readonly List<GameEntranceListViewModel> Models = new List<GameEntranceListViewModel>();
        /// <summary>
        /// Each model is kept so the test can assert that exactly one list model was published.
        /// </summary>
        public Task HandleTopic(GameEntranceListViewModel topic) { Models.Add(topic); return Task.CompletedTask; }
        /// <summary>
        /// The untyped entry point casts the topic and forwards it to the typed handler.
        /// </summary>
        public Task HandleTopic(object topic) => HandleTopic((GameEntranceListViewModel) topic);
        public IEnumerable<Type> GetSupportTopics() { yield return typeof(GameEntranceListViewModel); }
    }

    /// <summary>
    /// A game right naming a server. CreatedMs is long.MinValue so the right counts as created
    /// before any clock value.
    /// </summary>
    static UserItem Right(ServerGameType game, string server) =>
        new UserItem { Seed = new UserGameRightItemSeed { RawType = StoredItemType.GameRight, GameType = game, ServerName = server }, CreatedMs = long.MinValue };

    /// <summary>
    /// The port is 7000 plus the bet, so every server differs: bet 50 gives port 7050.
    /// </summary>
    static GameServerCommData Server(ServerGameType game, string name, long bet) =>
        new GameServerCommData { type = game, name = name, betCount = bet, host = "127.0.0.1", port = 7000 + (int) bet };

    [Fact]
    public void GameEntranceListsTheUsersGameRightsByServerAndAClickOpensThatGamesRoomScene()
    {
        EngineLoop.Reset();
        Debug.WriteToConsole = false;
        // SceneLoader's private static instance is cleared here and again in finally, so each side
        // of the test gets a fresh loader.
        var sceneLoader = typeof(SceneLoader).GetField("m_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        sceneLoader.SetValue(null, null); // a new start's scene loader, as in a new player
        try
        {
            Player.Scenes.Install(); // the player's scene table; the app controller is made on first use, as the code does

            App.dataUpdater.Init(App.database);
            // as HomeSceneController does when the lobby starts (this test starts no lobby)
            App.dataUpdater.UpdateNowSceneData(new UserScene { SceneType = SceneType.Home });
            var user = "eve-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The user is signed in directly through the data center, with no HTTP request.
            App.database.OnUserLogin(TLoginInfo.BuildWithPwd(user, "pw"));
            App.dataUpdater.UpdateUserPropInfo(new UserPropInfo
            {
                userName = user,
                items = new[] { Right(ServerGameType.DDZ, "ddz-high"), Right(ServerGameType.DDZ, "ddz-low"), Right(ServerGameType.PDK, "gone") },
            });
            // Only the DDZ servers are registered, so the PDK right has no server list.
            App.database.GameServers.Clear();
            App.database.GameServers.Assoc(ServerGameType.DDZ, new List<GameServerCommData> { Server(ServerGameType.DDZ, "ddz-high", 50), Server(ServerGameType.DDZ, "ddz-low", 5) });

            var pubsub = new PubSub();
            var view = new EntranceListView();
            pubsub.Subscribe(view);
            var scene = new QueuedModelingViewController(pubsub);
            // The scene controller is marked as loaded before the entrance controller publishes
            // its list model.
            scene.ViewLoadFinish();
            new GameEntranceCtrler { parent = scene }.ShowGameEntranceListView();

            var list = Assert.Single(view.Models);
            Assert.True(list.IsShow);
            var entrance = Assert.Single(list.Entrances); // the right with no server in the table is left out
            Assert.Equal(ServerGameType.DDZ, entrance.GameType);
            // The servers are sorted by bet: ddz-low (5) comes before ddz-high (50).
            Assert.Equal(new[] { "ddz-low", "ddz-high" }, entrance.Servers.Select(s => s.ServerData.name)); // by bet

            // After the sort, Servers[1] is ddz-high.
            list.OnClickServer(entrance.Servers[1]);
            EngineLoop.RunFrames(10);

            Assert.Equal(GameSigns.DDZ, AppController.GameSign);
            Assert.Equal("ddz-high", AppController.Instance.JoinServerInfo.m_ServerName);
            // The room is the first scene the click loads; the new app controller's Start then loads the global scene,
            // and the room's refused connection to the game server may load the room again, as the frames fall.
            Assert.Equal("RoomDDZ", Player.Scenes.Built.First());
        }
        finally
        {
            Components.Clojure.ClojureHelper.StopREPL();
            // Signed out again: the lobby's broadcast stream, which the global scene keeps, asks for a token for whoever
            // is signed in each time it reconnects (every 2 s), at the sign-in server of whichever test runs then.
            typeof(GlobalDataCenter).GetProperty("LoginUser").SetValue(App.database, default(TLoginInfo));
            sceneLoader.SetValue(null, null);
            // AppController's private static field is cleared so the next test builds its own app
            // controller.
            typeof(AppController).GetField("_gs", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            EngineLoop.Reset();
            // Logging is turned back on unconditionally, whatever it was before the test.
            Debug.unityLogger.logEnabled = true;
            Debug.WriteToConsole = true;
        }
    }

    [Fact]
    public void AnAddressEditorWithoutItsOptionalPartsSavesTheAddressTyped()
    {
        // The editor's form here has a title, a phone field and the save and close buttons; the rest may be left out.
        var editor = new GameObject("editor").AddComponent<Components.AddressBookManager.ShippingAddressEditor>();
        // SetField fills the editor's private fields; only the parts this form needs are given.
        ComponentsATests.SetField(editor, "title", new GameObject("title").AddComponent<UnityEngine.UI.Text>());
        var phone = new GameObject("phone").AddComponent<UnityEngine.UI.InputField>();
        ComponentsATests.SetField(editor, "phoneNumberInputField", phone);
        var save = new GameObject("save").AddComponent<UnityEngine.UI.Button>();
        ComponentsATests.SetField(editor, "saveButton", save);
        ComponentsATests.SetField(editor, "closeButton", new GameObject("close").AddComponent<UnityEngine.UI.Button>());
        Components.AddressBookManager.ShippingAddress saved = null;

        // The model opens the editor in add-new mode, with a save callback that captures the
        // address.
        editor.UpdateModel(new Components.AddressBookManager.ShippingAddressEditor.Model
        {
            isShow = true, isAddNewAddress = true, OnSave = (a, isDefault) => saved = a, OnClose = () => { }
        });
        phone.text = "13800000000";
        save.onClick.Invoke();

        // The null-conditional read makes a save that never calls back fail as a plain inequality.
        Assert.Equal("13800000000", saved?.phoneNumber);
    }
}
