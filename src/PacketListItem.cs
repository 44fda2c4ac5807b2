using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the "my packets" list in the profile popup: the packet name and its expiry date.
/// </summary>
public class PacketListItem : MonoBehaviour
{
    public Text txtPacketName;
    public Text txtExpireDate;

    public void AddListeItemData(string packetName, string expireDate)
    {
        txtPacketName.text = packetName;
        txtExpireDate.text = expireDate;
    }
}
