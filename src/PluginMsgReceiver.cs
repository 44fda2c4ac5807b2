/*
 * Base Unity component that registers with the PluginMsgHandler singleton in Start, tags
 * SendPluginMsg calls with the returned id and removes that id in OnDestroy; sends made before
 * Start use id 0.
 */
using UnityEngine;

public abstract class PluginMsgReceiver : MonoBehaviour
{
    private int nReceiverId;

    public abstract void OnPluginMsgDirect(JsonObject jsonMsg);

    protected void Start()
    {
        this.nReceiverId = PluginMsgHandler.getInst().RegisterAndGetReceiverId(this);
    }

    protected void OnDestroy()
    {
        PluginMsgHandler.getInst().RemoveReceiver(this.nReceiverId);
    }

    protected void Update()
    {

    }

    protected JsonObject SendPluginMsg(JsonObject jsonMsg)
    {
        return PluginMsgHandler.getInst().SendMsgToPlugin(this.nReceiverId, jsonMsg);
    }

}
