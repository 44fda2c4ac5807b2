// Stand-in for the native edit box plugin (not rebuilt): the text is the InputField's on the same GameObject.
using System;
using UnityEngine.UI;

public class NativeEditBox : PluginMsgReceiver
{
    public Action<string> OnDoneBtnPreesed;

    public string GetText()
    {
        InputField inputField = GetComponent<InputField>();
        return inputField != null ? inputField.text : string.Empty;
    }

    /// <summary>
    /// Never called: there is no native keyboard to send messages (such as its done key).
    /// </summary>
    public override void OnPluginMsgDirect(JsonObject jsonMsg)
    {
    }
}
