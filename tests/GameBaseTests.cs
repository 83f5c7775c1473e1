// Tests for src/GameBase: the event queues, the game-server connection's framing and
// address, the heartbeat and the text log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameBase;
using Xunit;

public class GameBaseTests
{
    /// <summary>
    /// The Channel name "test.seat" is what RetainBlockCount and ReleaseBlockCount act on in the
    /// block test.
    /// </summary>
    [EventQueueMessage("", "game", Channel = "test.seat")]
    public struct SeatMsg
    {
        public int SeatIndex;
    }

    /// <summary>
    /// Has a channel of its own and no method on SeatReceiver, so only attached handlers see it.
    /// </summary>
    [EventQueueMessage("", "game", Channel = "test.other")]
    public struct OtherMsg
    {
    }

    public class SeatReceiver
    {
        public readonly List<int> Seats = new List<int>();

        /// <summary>
        /// Registering a SeatReceiver makes this the SeatMsg handler, as the tests show. It appends
        /// each index so the delivery order can be checked.
        /// </summary>
        public void didReceiveSeat(SeatMsg msg, long receiveTimeTicks)
        {
            Seats.Add(msg.SeatIndex);
        }
    }

    [Fact]
    public void RegisteredQueueHandsPushedMessageToMarkedHandlerOnUpdate()
    {
        var receiver = new SeatReceiver();
        // Queues are registered by name. A second RegisterQueue with the same name returns this
        // same queue, as checked later.
        var queue = EventDispatcher.Instance.RegisterQueue("GameBaseTests.Seat");
        EventDispatcher.Instance.RegisterReceiver("GameBaseTests.Seat", receiver);

        // PushMsg only enqueues. Nothing reaches the receiver until Update.
        Assert.True(EventDispatcher.Instance.PushMsg("GameBaseTests.Seat", new SeatMsg { SeatIndex = 2 }));
        Assert.Empty(receiver.Seats);

        EventDispatcher.Instance.Update();
        Assert.Equal(new[] { 2 }, receiver.Seats);
        Assert.Same(queue, EventDispatcher.Instance.RegisterQueue("GameBaseTests.Seat"));

        // Once unregistered, the receiver gets nothing more: Seats stays [2] after a push and
        // update straight on the queue.
        EventDispatcher.Instance.UnregisterReceiver("GameBaseTests.Seat", receiver);
        queue.PushMsg(new SeatMsg { SeatIndex = 3 });
        queue.Update();
        Assert.Equal(new[] { 2 }, receiver.Seats);
    }

    [Fact]
    public void MessageWithoutHandlerReachesOnlyAttachedHandlers()
    {
        var receiver = new SeatReceiver();
        var queue = new EventQueue();
        var seen = new List<object>();
        queue.Register(receiver);
        // An attached handler sees every message Update hands on, including ones no registered
        // receiver takes.
        queue.AttachHandler(ev => seen.Add(ev.Msg));

        queue.PushMsg(new OtherMsg());
        queue.Update();

        Assert.Empty(receiver.Seats);
        Assert.IsType<OtherMsg>(Assert.Single(seen));
    }

    [Fact]
    public void BlockedChannelHoldsItsMessagesWhileOthersPass()
    {
        var receiver = new SeatReceiver();
        var queue = new EventQueue();
        var seen = new List<object>();
        queue.Register(receiver);
        queue.AttachHandler(ev => seen.Add(ev.Msg));

        // Blocks "test.seat": Update holds SeatMsg back, while OtherMsg on its own channel still
        // passes.
        queue.RetainBlockCount("test.seat");
        queue.PushMsg(new SeatMsg { SeatIndex = 1 });
        queue.PushMsg(new OtherMsg());
        queue.Update();
        Assert.Empty(receiver.Seats);
        Assert.IsType<OtherMsg>(Assert.Single(seen));

        // Dispatch hands a message on at once, whatever the block.
        queue.Dispatch(new SeatMsg { SeatIndex = 0 });
        Assert.Equal(new[] { 0 }, receiver.Seats);

        // After the release, the next Update delivers the held 1, after the 0 that Dispatch
        // already sent.
        queue.ReleaseBlockCount("test.seat");
        queue.Update();
        Assert.Equal(new[] { 0, 1 }, receiver.Seats);
    }

    [Fact]
    public void ChannelBlockedBeforeItsFirstMessageIsRegisteredHoldsThatMessage()
    {
        var dispatch = new DispatchMessage();
        var handled = new List<string>();
        // The block is set before any handler exists for ch1, yet the message pushed after
        // registration is still held.
        dispatch.RetainBlockCount(DispatchMessage.TChannel.ch1);
        dispatch.registerMsgProc("<sg_Test>", (data, ticks) => handled.Add(data[1]), DispatchMessage.TChannel.ch1);
        dispatch.pushMessage(new List<string> { "<sg_Test>", "a" }, 1);

        // dispatchMessage returns false while the channel is blocked and true once the held
        // message is handled.
        Assert.False(dispatch.dispatchMessage(false, out _));
        dispatch.ReleaseBlockCount(DispatchMessage.TChannel.ch1);
        Assert.True(dispatch.dispatchMessage(false, out _));
        Assert.Equal(new[] { "a" }, handled);
    }

    [Fact]
    public void HallDataCopyKeepsTheServerAndLogin()
    {
        var hall = new HallCommDataBase();
        var server = new TGameServerBase { m_MoneyType = TMoneyType.mtSand };
        hall.initWithEntranceDataBase(TLoginInfo.BuildWithPwdMD5("alice", null), server);

        // The copy keeps the money type from the server record and the self name from the login.
        var copy = hall.deepCopy();
        Assert.Equal(TMoneyType.mtSand, copy.curMoneyType);
        Assert.Equal("alice", copy.getSelfName());
    }

    class NamesHallComm : HallCommBase
    {
        /// <summary>
        /// Passes the fields to didReceiveUsersNames with ticks 0; the first field is the message
        /// type.
        /// </summary>
        public void Names(params string[] fields) => didReceiveUsersNames(new List<string>(fields), 0);
    }

    [Fact]
    public void HallUserNamesListAddsEachNewUserUnderItsName()
    {
        var comm = new NamesHallComm();
        comm.initCustomInfosWithEntranceDataBase(TLoginInfo.BuildWithPwdMD5("alice", null), new TGameServerBase());
        comm.Names(HallServerMsgType.shRefreshUserNames, "bob", "carol");
        // "bob" arrives twice, but the list ends with two users, so a repeated name adds no second
        // entry.
        comm.Names(HallServerMsgType.shRefreshUserNames, "bob");

        Assert.Equal(2, comm.refDataBase.m_UserList.count);
        Assert.NotNull(comm.refDataBase.getRefChrByUserName("bob"));
        Assert.NotNull(comm.refDataBase.getRefChrByUserName("carol"));
    }

    /// <summary>
    /// Records the host, port and every sent frame. Each readData call takes one queued chunk, and
    /// it counts as connected once connect has run.
    /// </summary>
    class FakeNetIO : INetIOBase
    {
        public string Host;
        public int Port;
        public readonly Queue<byte[]> Incoming = new Queue<byte[]>();
        public readonly List<byte[]> Sent = new List<byte[]>();
        public bool connect(string hostName, int port) { Host = hostName; Port = port; return true; }
        public bool sendData(byte[] data) { Sent.Add(data); return true; }
        public bool readData(ref byte[] data)
        {
            if (Incoming.Count == 0) return false;
            data = Incoming.Dequeue();
            return true;
        }
        public void close() { }
        public void processState(TNetStateInfo netStateInfo) { }
        public bool connected => Host != null;
        public bool canRead => Incoming.Count > 0;
        public void setNetIODelegate(INetIODelegate ioDelegate) { }
    }

    [Fact]
    public void ClientSendsToTheSetHostAndReadsBackTheSameFields()
    {
        var io = new FakeNetIO();
        var client = new CardNetClient(io);
        // The same encoding is used to send and to read, so the non-ASCII fields must come back
        // unchanged.
        var encoding = SysImport.getGameServerEncoding("3DCSMJ");
        Assert.True(client.connect("game.example.com", 7001));
        // The client connects to CardNetClient.ServerHost whatever host it is given, but keeps the
        // port passed in.
        Assert.Equal(CardNetClient.ServerHost, io.Host);
        Assert.Equal(7001, io.Port);

        var fields = new List<string> { "<sg_Qiju_Join>", "房间1", "张三", "2", "1", "" };
        Assert.True(client.sendData(encoding, fields));
        var frame = Assert.Single(io.Sent);

        // The frame arrives split in two reads; the message is whole only after the second.
        io.Incoming.Enqueue(frame.Take(7).ToArray());
        Assert.False(client.readData(encoding, out _, out _));
        io.Incoming.Enqueue(frame.Skip(7).ToArray());
        Assert.True(client.readData(encoding, out var read, out var ticks));
        Assert.Equal(fields, read);
        // The read also gives a receive time in ticks, which must be positive.
        Assert.True(ticks > 0);
    }

    [Fact]
    public void HeartBeatRetriesThenDiesWithoutTrafficAndResetKeepsItAlive()
    {
        int sent = 0;
        var statuses = new List<HeartBeat.Status>();
        var beat = new HeartBeat(() => sent++, statuses.Add, "Test", 5000, 3000);

        // 4999 ms is short of the 5000 ms interval, so nothing is sent. One more ms reaches it and
        // the first beat goes out.
        beat.Update(4999);
        Assert.Equal(0, sent);
        beat.Update(1);
        Assert.Equal(1, sent);
        // Reset restarts the count: 3000 ms later there is no status.
        beat.Reset();
        beat.Update(3000);
        Assert.Empty(statuses);

        // 2000 more ms makes 5000 since Reset, so the second beat goes. With no Reset after it,
        // each 3000 ms gives a status: Retry, Retry, then Dead, after which isSleep holds.
        beat.Update(2000);
        Assert.Equal(2, sent);
        beat.Update(3000);
        beat.Update(3000);
        beat.Update(3000);
        Assert.Equal(new[] { HeartBeat.Status.Retry, HeartBeat.Status.Retry, HeartBeat.Status.Dead }, statuses);
        Assert.True(beat.isSleep);
    }

    [Fact]
    public void TextLogWritesOnlyTheLevelsInItsMask()
    {
        var path = Path.Combine(UnityEngine.Application.persistentDataPath, "TextLog.txt");
        var saved = TextLog.g_LogType;
        try
        {
            // The log is closed before the delete so the file is free. It is closed again before
            // reading so the written lines are in the file.
            TextLog.Close();
            File.Delete(path);
            // Only warning, error and exception pass. The log and assert lines are skipped, and
            // canWriteLog reports false for ltLogForce.
            TextLog.g_LogType = TLogType.ltWarning | TLogType.ltError | TLogType.ltException;
            TextLog.writeLine(TLogType.ltLog, "hidden log line");
            TextLog.writeLine(TLogType.ltError, "shown error line");
            TextLog.writeLineWithParams(TLogType.ltAssert, "hidden {0}", "assert");
            TextLog.writeLineWithParams(TLogType.ltWarning, "shown {0}", "warning");
            Assert.False(TextLog.canWriteLog(TLogType.ltLogForce));
            TextLog.Close();

            var lines = File.ReadAllLines(path);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("[ltError] shown error line", lines[0]);
            Assert.EndsWith("[ltWarning] shown warning", lines[1]);
        }
        finally
        {
            // The global mask is put back so other tests see the old levels.
            TextLog.g_LogType = saved;
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void IniFileSavesAndReadsBackSectionsInOrder(bool isCrypto)
    {
        var path = Path.Combine(Path.GetTempPath(), "gamebase-ini-" + isCrypto + ".ini");
        File.Delete(path);
        // "key" is the key used for the encrypted case. Each case uses its own file.
        var ini = new IniFile(path, "key", isCrypto);
        ini.writeValue("Generic", "Sound", "0");
        ini.writeValue("user1", "UserName", "alice");
        // The newline inside the value is dropped on the round trip: it reads back as "linebreak".
        ini.writeValue("Generic", "Music", "line\nbreak");
        Assert.True(ini.saveFile());
        // An encrypted file does not show the plain key name "UserName"; a plain one does.
        Assert.Equal(isCrypto, !File.ReadAllText(path).Contains("UserName"));

        var back = new IniFile(path, "key", isCrypto);
        Assert.True(back.readFile());
        // Two sections, in the order each was first written, so "user1" is at index 1.
        Assert.Equal(2, back.sectionCount);
        Assert.Equal("user1", back.getSectionNameByIdx(1));
        Assert.Equal("0", back.readValue("Generic", "Sound", "1"));
        Assert.Equal("linebreak", back.readValue("Generic", "Music"));
        // A missing key returns the default passed in.
        Assert.Equal("1", back.readValue("Generic", "Vibration", "1"));

        // An encrypted file opened with another key is a read failure and reads as empty.
        var wrongKey = new IniFile(path, "other", isCrypto);
        // A plain file ignores the key and reads fine with both sections. An encrypted one fails
        // and reads as empty.
        Assert.Equal(!isCrypto, wrongKey.readFile());
        Assert.Equal(isCrypto ? 0 : 2, wrongKey.sectionCount);
    }
}
