// Stand-in for the native edit box plugin (not rebuilt): the message hub between receivers and the (absent) native side.
public class PluginMsgHandler
{
    private static PluginMsgHandler inst;

    private int lastReceiverId;

    public static PluginMsgHandler getInst()
    {
        if (inst == null)
        {
            inst = new PluginMsgHandler();
        }
        return inst;
    }

    /// <summary>
    /// There is no native side to send to the receivers, so only the id is handed out.
    /// </summary>
    public int RegisterAndGetReceiverId(PluginMsgReceiver receiver)
    {
        return ++lastReceiverId;
    }

    public void RemoveReceiver(int receiverId)
    {
    }

    /// <summary>
    /// There is no native side to answer, so the reply is an empty message.
    /// </summary>
    public JsonObject SendMsgToPlugin(int receiverId, JsonObject jsonMsg)
    {
        return new JsonObject();
    }
}
