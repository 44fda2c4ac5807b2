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
    /// The keyboard's done key arrives as {"msg":"ReturnPressed"}.
    /// </summary>
    public override void OnPluginMsgDirect(JsonObject jsonMsg)
    {
        if ("ReturnPressed".Equals(jsonMsg["msg"]) && OnDoneBtnPreesed != null)
        {
            OnDoneBtnPreesed(GetText());
        }
    }
}
