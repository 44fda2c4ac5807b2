// Stand-in for the native edit box plugin (not rebuilt): the message hub between receivers and the (absent) native side.
using System.Collections.Generic;

public class PluginMsgHandler
{
    private static PluginMsgHandler inst;

    private readonly Dictionary<int, PluginMsgReceiver> receivers = new Dictionary<int, PluginMsgReceiver>();
    private int lastReceiverId;

    public static PluginMsgHandler getInst()
    {
        if (inst == null)
        {
            inst = new PluginMsgHandler();
        }
        return inst;
    }

    public int RegisterAndGetReceiverId(PluginMsgReceiver receiver)
    {
        lastReceiverId++;
        receivers[lastReceiverId] = receiver;
        return lastReceiverId;
    }

    public void RemoveReceiver(int receiverId)
    {
        receivers.Remove(receiverId);
    }

    /// <summary>
    /// There is no native side to answer, so the reply is an empty message.
    /// </summary>
    public JsonObject SendMsgToPlugin(int receiverId, JsonObject jsonMsg)
    {
        return new JsonObject();
    }

    /// <summary>
    /// Delivers a message as the native side would (e.g. {"msg":"ReturnPressed"}); false when the id is unknown.
    /// </summary>
    public bool SendMsgToReceiver(int receiverId, JsonObject jsonMsg)
    {
        PluginMsgReceiver receiver;
        if (!receivers.TryGetValue(receiverId, out receiver) || receiver == null)
        {
            return false;
        }
        receiver.OnPluginMsgDirect(jsonMsg);
        return true;
    }
}
