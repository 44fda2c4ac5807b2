using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message box with an OK button and an optional cancel button. The dialog object stays inactive
/// until ShowMessage and is deactivated again by either button.
/// </summary>
public class UICustomDialog : MonoBehaviour
{
    public Text txtTitle;
    public Text txtMessage;
    public Text txtOk;
    public Text txtCancel;
    public GameObject btnCancel;

    private Action cbOk;
    private Action cbCancel;

    /// <summary>
    /// A later call replaces the texts and callbacks of a dialog that is still open. The cancel
    /// button is shown only when a cancel callback is given.
    /// </summary>
    public void ShowMessage(string message, string title, Action cbOk, string textOkBtn = "Tamam", Action cbCancel = null, string textCancelBtn = "iptal")
    {
        this.cbOk = cbOk;
        this.cbCancel = cbCancel;

        txtMessage.text = message;
        txtTitle.text = title;
        txtOk.text = textOkBtn;
        txtCancel.text = textCancelBtn;
        btnCancel.SetActive(cbCancel != null);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hidden before the callback runs, so a callback that opens a new message keeps it visible.
    /// </summary>
    public void OnClickedDialogButton(bool isOk)
    {
        Action callback = isOk ? cbOk : cbCancel;
        cbOk = null;
        cbCancel = null;

        gameObject.SetActive(false);

        if (callback != null)
        {
            callback();
        }
    }
}
