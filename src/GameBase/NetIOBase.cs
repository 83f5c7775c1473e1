
/*
 * Network I/O contracts and shared status enums. INetIOBase connects to a host and port, sends and
 * reads byte arrays, exposes connected and canRead, and passes state changes to an INetIODelegate
 * set through setNetIODelegate. TLoginResult, TNetState and TLogType describe login outcome, link
 * state and log kinds.
 */
namespace GameBase
{
    public interface INetIODelegate
    {
        void didReceiveNetState(TNetStateInfo netStateInfo);
    }

    public interface INetIOBase
    {
        bool connect(string hostName, int port);
        bool sendData(byte[] data);
        /// <summary>
        /// data is passed by ref, so an implementation may assign a new array to the caller's
        /// variable.
        /// </summary>
        bool readData(ref byte[] data);
        void close();
        void processState(TNetStateInfo netStateInfo);

        bool connected { get; }

        bool canRead { get; }

        void setNetIODelegate(INetIODelegate ioDelegate);
    }

    public enum TLoginResult
    {
        lrNone,
        lrLogging,
        lrSuccess,
        lrUnregister,
        lrMustResetPassword,
        lrEmptyAvatar,
        lrTimeOut,
        lrNetError,
        lrUnknownError
    }

    /// <summary>
    /// 系统弹出窗的展示风格
    /// </summary>
    public enum SystemPopup
    {
        /// <summary>
        /// 弹出对话框，只有确认按钮
        /// </summary>
        MessageBox,
        /// <summary>
        /// 弹出对话框，只有确认按钮，有标题
        /// </summary>
        MessageBoxWithTitle,
        /// <summary>
        /// 展示确认框，有确认和取消按钮
        /// </summary>
        ConfirmBox,
        /// <summary>
        /// 展示登录框，有确认和取消按钮
        /// </summary>
        LoginBox,
        /// <summary>
        /// 展示排队框
        /// </summary>
        QueueBox,
        /// <summary>
        /// 展示等待框
        /// </summary>
        Waiting,
        /// <summary>
        /// 展示等待框，等待框中有取消按钮
        /// </summary>
        CancellableWaiting,
    }

    /// <summary>
    /// nsNone is 0, the default state.
    /// </summary>
    public enum TNetState { nsNone, nsConnected, nsDisConnected, nsNetErr, nsReadError, nsWriteError }

    public enum TLogType
    {
        /// <summary>
        /// Values are powers of two so they can be ORed, e.g. ltError|ltWarning = 5; ltAll is -1,
        /// which has every bit set.
        /// </summary>
        ltNone = 0,
        ltError = 1,
        ltAssert = 2,
        ltWarning = 4,
        ltLog = 8,
        ltException = 16,
        ltLogForce = 32,
        ltAll = -1
    }
}
