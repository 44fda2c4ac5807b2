using System.Collections.Generic;

/// <summary>
/// The circular list of table contents the carousel shows; TableListPositionControl rebuilds and
/// edits contents directly.
/// </summary>
public class ListBank
{
    private static ListBank instance;

    public List<ItemTableContent> contents = new List<ItemTableContent>();

    public static ListBank Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ListBank();
            }

            return instance;
        }
    }

    public int getListLength()
    {
        return contents.Count;
    }
}
