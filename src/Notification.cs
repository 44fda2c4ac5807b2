/*
 * Carries a method name, an arbitrary data payload and a receiving GameObject as plain read-write
 * properties, with no behaviour of its own.
 */
using UnityEngine;

internal class Notification
{
    private string methodName;
    private object data;
    private GameObject receiver;

    public string MethodName
    {
        get { return methodName; }
        set { methodName = value; }
    }

    public object Data
    {
        get { return data; }
        set { data = value; }
    }

    public GameObject Receiver
    {
        get { return receiver; }
        set { receiver = value; }
    }
}
