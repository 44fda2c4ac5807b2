using UnityEngine;

/// <summary>
/// Table filters of the tables screen. mEsFilter: 0 any, 1 partner tables, 2 tables without
/// partner. mRobotFilter: 0 any, 1 tables without robots, 2 tables with robots.
/// </summary>
public class UITopBar : MonoBehaviour
{
    public static int mEsFilter = 0;
    public static int mRobotFilter = 0;

    public void SetEsFilter(int filter)
    {
        mEsFilter = filter;
        RefreshTables();
    }

    public void SetRobotFilter(int filter)
    {
        mRobotFilter = filter;
        RefreshTables();
    }

    private void RefreshTables()
    {
        if (TableListPositionControl.Instance != null && Constants.tablesInRoom != null)
        {
            TableListPositionControl.Instance.ShowTables(Constants.tablesInRoom.GetKeys());
        }
    }
}
