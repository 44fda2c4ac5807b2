using System;

/// <summary>
/// What one carousel card shows about a table, copied from its TableData. playerNickNames holds
/// the usernames by seat position (SOUTH 0, EAST 1, NORTH 2, WEST 3), empty for a free seat.
/// </summary>
public class ItemTableContent
{
    public int contentOrder;
    public bool isFakeTable;
    public int tableId;
    public bool isPublic;
    public bool IsWithPartner;
    public bool isGosterge;
    public int matchLength;
    public string[] playerNickNames = new string[4];

    public Action OnTableContentChanged;

    public ItemTableContent(int order, TableData data)
    {
        contentOrder = order;
        SetTableData(data);
    }

    public void SetTableData(TableData data)
    {
        tableId = data.tableId;
        isPublic = !data.CheckProtected();
        IsWithPartner = data.IsWithPartner;
        isGosterge = data.withGosterge;
        matchLength = data.MatchLenght;

        string[] names = new string[4];
        for (int i = 0; i < names.Length; i++)
        {
            names[i] = data.GetPlayerNameByPosition(i);
        }
        playerNickNames = names;

        if (OnTableContentChanged != null)
        {
            OnTableContentChanged();
        }
    }
}
