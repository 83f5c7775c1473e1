// The server's lines through a room comm without a network, as the room tests feed them.
using System.Collections.Generic;
using System.Linq;

static class RoomCommFeed
{
    /// <summary>Pushes each line to the comm (received at timeTicks) and returns what it hands on.</summary>
    public static List<object> Receive(GameBase.RoomCommBase comm, long timeTicks, params string[][] lines)
    {
        comm.initComm(null, null, false);
        var queue = new GameBase.EventQueue();
        var got = new List<object>();
        queue.AttachHandler(e => got.Add(e.Msg));
        comm.setCommEventReceiver(queue);
        foreach (var line in lines)
        {
            comm.pushDataList(line.ToList(), timeTicks);
        }
        comm.update(0);
        queue.Update();
        return got;
    }
}
