/*
 * Drives a carousel of table items. listBoxes are the visible items, ListBank.Instance.contents
 * holds one ItemTableContent per listed table, and containerPointer is the content index shown at
 * order 0, with orders 1 and 2 following it cyclically. ShowTables rebuilds the contents from
 * table ids that pass the UITopBar partner and robot filters, padding with placeholder entries so
 * there are always at least three. GameManager events edit the contents in place as tables are
 * created, joined, left or changed. Update turns mouse or touch drags into an eased horizontal
 * slide applied to every item; when an item's order changes, all items are relinked to their
 * content and re-sorted by depth.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TableListPositionControl : MonoBehaviour {

    public int hypotenuse = 400;
    public int canvasDistance = 100;

    /// <summary>
    /// Copy of the inspector hypotenuse taken in Awake, so that ShowTables can restore it on every
    /// rebuild.
    /// </summary>
    private int defaultHypotenuse = 400;
    /// <summary>
    /// Number of frames a slide keeps easing after the last drag input; each drag frame resets the
    /// countdown to this value.
    /// </summary>
    public int slidingFrames = 35;
    public int slidingFramesForSpan=35;
    [Range(0, 1)]
    public float slidingFactorForSnapping = .2f;
    [Range(0, 1)]
    public float slidingFactorForGeneral = .2f;
    [Range(-1, 1)]
    public float angularity = 0.2f;
    [Range(.0001f, 5f)]
    public float sensivity = 0.05f;
    public float scaleFactor = 0.05f;

    private bool isTouchingDevice;

    private Vector3 lastInputWorldPos, currentInputWorldPos, deltaInputWorldPos;

    /// <summary>
    /// Shared count of snaps in progress; while it is above zero, Update ignores input. The setter
    /// clamps the count at zero, so extra decrements do no harm.
    /// </summary>
    private static int _snapping;

    /// <summary>
    /// Set in Awake to the most recently awakened instance; NumOfListBox and the slide code read
    /// their settings through it.
    /// </summary>
    public static TableListPositionControl Instance = null;


    public bool alignToCenter;

    public ListBoxItem[] listBoxes;
    public bool canScroll;
    /// <summary>
    /// Index into ListBank contents of the entry shown at order 0; it wraps at both ends of the
    /// list.
    /// </summary>
    private int containerPointer;
    /// <summary>
    /// Incremented on each drag frame and decremented when a slide finishes.
    /// </summary>
    private int snappingForHere;
    public static int snapping
    {
        get
        {
            return _snapping;
        }
        set
        {
            _snapping = value;
            if (_snapping < 0)
                _snapping = 0;
        }
    }

    void Awake()
    {
        Instance = this;

        defaultHypotenuse = hypotenuse;

        // Only the Windows editor and Android are handled; on other platforms isTouchingDevice
        // keeps its default of false, so mouse input is read.
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
                isTouchingDevice = false;
                break;
            case RuntimePlatform.Android:
                isTouchingDevice = true;
                break;
        }

    }

    // Use this for initialization
    void Start()
    {
        // Uses whatever table list is already known; with none, ShowTables builds only placeholder
        // entries.
        ShowTables(Constants.tablesInRoom != null ? Constants.tablesInRoom.GetKeys() : null);
        snapping = 0;
    }

    /// <summary>
    /// Handlers are attached on enable and detached on disable, so a disabled carousel receives no
    /// table events.
    /// </summary>
    void OnEnable()
    {
        GameManager.OnTablesReceived += HandleTablesReceived;
        GameManager.OnTableIsCreated += HandleTableIsCreated;
        GameManager.OnPlayerJoinedTable += HandlePlayerJoinedTable;
        GameManager.OnPlayerLeftTable += HandlePlayerLeftTable;
        GameManager.OnTableOptionsChanged += HandleTableOptionsChanged;
    }

    public void UnSubscribeHandlers()
    {
        GameManager.OnTablesReceived -= HandleTablesReceived;
        GameManager.OnTableIsCreated -= HandleTableIsCreated;
        GameManager.OnPlayerJoinedTable -= HandlePlayerJoinedTable;
        GameManager.OnPlayerLeftTable -= HandlePlayerLeftTable;
        GameManager.OnTableOptionsChanged -= HandleTableOptionsChanged;
    }

    void OnDisable()
    {
        UnSubscribeHandlers();
    }

    void HandleTablesReceived()
    {
        if (Constants.tablesInRoom == null)
            return;
        ShowTables(Constants.tablesInRoom.GetKeys());
    }

    /// <summary>
    /// Adds a newly created table if it passes the filter and is not empty. With fewer than three
    /// real entries, the whole list is rebuilt. Otherwise the first placeholder entry is replaced
    /// in place, and the visible item linked to it is refreshed. With no placeholder left, the new
    /// entry is inserted just before containerPointer.
    /// </summary>
    void HandleTableIsCreated(int tableId)
    {
        TableData tableData = null;

        Constants.tablesInRoom.TryGet(tableId, out tableData);

        if (!CanTableBeShownInCarousel(tableData) || tableData.isEmpty()) return;
        int normalContentCount = ListBank.Instance.contents.Where(x => !x.isFakeTable).Count();

        if (normalContentCount < 3)
        {
            ShowTables(Constants.tablesInRoom.GetKeys());
        }
        else if (tableData != null)
        {

            for (int i = 0; i < ListBank.Instance.contents.Count; i++)
            {
                if (ListBank.Instance.contents[i].isFakeTable)
                {
                   
                    // The new content takes the placeholder's index as its order, so the item
                    // linked to that order can pick it up.
                    ListBank.Instance.contents[i] = new ItemTableContent(i, tableData);
                    for (int j = 0; j < listBoxes.Length; j++)
                    {
                        if (listBoxes[j].contentItem != null && listBoxes[j].contentItem.contentOrder == i)
                        {
                           
                            listBoxes[j].UpdateContent(ListBank.Instance.contents[i]);
                            return;
                        }
                    }

                    return;
                }
            }

            // Inserting just before the pointer keeps the visible slots unchanged. For example,
            // with the pointer at 4 the entry goes in at index 3 and the pointer moves to 5, so
            // order 0 still shows the same content. With the pointer at 0 the entry is appended at
            // the end, which lies behind the pointer, so the pointer stays.
            int safeIndexToInsertContent = containerPointer - 1;
            if (safeIndexToInsertContent < 0) safeIndexToInsertContent = ListBank.Instance.contents.Count ;
            if (containerPointer > safeIndexToInsertContent)
                containerPointer++;
            ListBank.Instance.contents.Insert(safeIndexToInsertContent, new ItemTableContent(safeIndexToInsertContent, tableData));
        }
    }

    /// <summary>
    /// Updates or removes a table's entry after a player leaves. A table missing from the contents
    /// because of the filter is retried as a new table. A table that is still shown and not empty
    /// just gets fresh data. Otherwise an empty table becomes a placeholder, and the entry is
    /// dropped where the list is long enough.
    /// </summary>
    void HandlePlayerLeftTable(int tableId, JoinType joinType, string username, string nick, bool isKicked)
    {
        try
        {
            int contentCount = ListBank.Instance.contents.Count;
            // With fewer than three contents, a full rebuild replaces any piecemeal edits.
            if (contentCount < 3)
            {
                ShowTables(Constants.tablesInRoom.GetKeys());
                return;
            }

            int index = -1;
            for (int i = 0; i < ListBank.Instance.contents.Count; i++)
            {
                if (ListBank.Instance.contents[i].tableId == tableId)
                {
                    index = i;
                    break;
                }
            }
            if(index == -1)
            {
                Tools.Log("HandlePlayerLeftTable tableitem couldn't find because of filter type check the table if can fit filter Now", true);
                HandleTableIsCreated(tableId);
                return;
            }


            TableData td = null;
            if (Constants.tablesInRoom.TryGet(tableId, out td) && CanTableBeShownInCarousel(td) && !td.isEmpty())
            {
				ListBank.Instance.contents[index].SetTableData(td);
            }
            else
            {
                if (td == null || td.isEmpty())
                {
                    td = new TableData();
                    td.tableId = -1;
                    ListBank.Instance.contents[index].isFakeTable = true;
					ListBank.Instance.contents[index].SetTableData(td);
                }
                // With exactly three entries, removing one would leave too few for the visible
                // slots, so ShowTables rebuilds and pads the list with placeholders.
                if (contentCount == 3)
                {
                    ListBank.Instance.contents.RemoveAt(index);
                    ShowTables(Constants.tablesInRoom.GetKeys());
                }
                else
                {
                    // If the table is currently visible, the entry just before the pointer is
                    // swapped into its index and the swapped-out entry is removed, so the visible
                    // item can switch to the moved content. Example: entries A..E with the pointer
                    // at 2 and the table at D (index 3): B goes to index 3, D goes to index 1 and
                    // is removed, giving A,C,B,E with the pointer at 1, so the orders show C,B,E.
                    for (int i = 0; i < 3; i++)
                    {
                        TableItemView tableItem = (TableItemView)GetListBoxItemByOrder(i);


                        if (tableItem != null && tableItem.itemContent != null && tableItem.itemContent.tableId == tableId)
                        {
                            int safeIndexToTransferContent = containerPointer - 1;
                            if (safeIndexToTransferContent < 0) safeIndexToTransferContent = ListBank.Instance.contents.Count + safeIndexToTransferContent;

                            ItemTableContent removedContent = ListBank.Instance.contents[index];
                            ItemTableContent movedContent = ListBank.Instance.contents[safeIndexToTransferContent];
                            ListBank.Instance.contents[index] = movedContent;
                            ListBank.Instance.contents[safeIndexToTransferContent] = removedContent;
                            ListBank.Instance.contents.RemoveAt(safeIndexToTransferContent);

                            // With the pointer at 0 the last entry goes, so nothing before the
                            // pointer shifts and it stays; otherwise it moves back one.
                            if (containerPointer != 0)
                                containerPointer--;
                            tableItem.UpdateContent(movedContent);
                            return;
                        }

                    }
                    // If the table is not visible, it is removed directly. If it sat at or before
                    // the pointer, the pointer steps back one, wrapping from 0 to the new last
                    // index.
                    if (index != -1)
                    {
                        ListBank.Instance.contents.RemoveAt(index);
                    }

                    if (index != -1 && index <= containerPointer)
                    {

                        if (containerPointer == 0)
                            containerPointer = ListBank.Instance.contents.Count - 1;
                        else
                            containerPointer--;
                    }
                }

            }
        }
        catch (System.Exception e)
        {
            Tools.LogError("Carousel HandlePlayerLeftTable error " + e.Message);
        }
    }

    /// <summary>
    /// Refreshes a shown table's data after a join, and retries tables absent from the contents as
    /// new tables. A non-empty table that no longer passes the filter goes through the leave path
    /// to be removed or replaced.
    /// </summary>
    void HandlePlayerJoinedTable(int tableId, string username, int joinType)
    {
        try
        {
            ItemTableContent contentItem = ListBank.Instance.contents.Find(x => x.tableId == tableId);
            if (contentItem == null)
            {
                Tools.Log("User can not be shown because of Filter but call table is created", true);
                HandleTableIsCreated(tableId);
                return;
            }
            TableData td = null;
            if (Constants.tablesInRoom.TryGet(tableId, out td) && !td.isEmpty())
            {
                if (!CanTableBeShownInCarousel(td))
                    HandlePlayerLeftTable(td.tableId, (JoinType)joinType, username, string.Empty, false);
                else
                    contentItem.SetTableData(td);
            }
        }
        catch (System.Exception e)
        {
            Tools.LogError("Carousel HandlePlayerJoinedTable error " + e.Message);
        }

    }

    /// <summary>
    /// Unlike the join handler, the filter is checked even for an empty table; only a table that
    /// still passes and is not empty gets fresh data.
    /// </summary>
    void HandleTableOptionsChanged(int tableId)
    {
        try
        {
            ItemTableContent contentItem = ListBank.Instance.contents.Find(x => x.tableId == tableId);
            if (contentItem == null)
            {
                Tools.Log("Carousel filter had blocked ,but tableoptions changed we need to check it again", true);
                HandleTableIsCreated(tableId);
                return;
            }
            TableData td = null;
            if (Constants.tablesInRoom.TryGet(tableId, out td))
            {
                if (!CanTableBeShownInCarousel(td))
                    HandlePlayerLeftTable(td.tableId, JoinType.NONE, string.Empty, string.Empty, false);
                else if (!td.isEmpty())
                    contentItem.SetTableData(td);
            }
        }
        catch (System.Exception e)
        {
            Tools.LogError("HandleTableOptionsChanged Carousel error " + e.Message);
        }
    }

    /// <summary>
    /// Returns the list unchanged when both filters are 0. Otherwise it drops ids unknown to
    /// tablesInRoom and tables that fail CanTableBeShownInCarousel. A null list gives null.
    /// </summary>
    List<int> FilterToList(List<int> tableIdList)
    {
        if (tableIdList == null) return null;
        if (UITopBar.mEsFilter == 0 && UITopBar.mRobotFilter == 0)
            return tableIdList;
        List<TableData> tdList = new List<TableData>();
        for (int i = 0; i < tableIdList.Count; i++)
        {
            TableData td = null;
            if (Constants.tablesInRoom.TryGet(tableIdList[i], out td))
                tdList.Add(td);
        }
        List<int> filteredList = new List<int>();
        for (int i = 0; i < tdList.Count; i++)
        {
            if (CanTableBeShownInCarousel(tdList[i]))
                filteredList.Add(tdList[i].tableId);
        }
        return filteredList;

    }

    /// <summary>
    /// For mEsFilter, 1 requires a partner table and 2 excludes one; for mRobotFilter, 2 requires a
    /// robot and 1 excludes them; 0 leaves that side free. A null table is never shown.
    /// </summary>
    bool CanTableBeShownInCarousel(TableData td)
    {
        if (td == null) return false;
        if (UITopBar.mEsFilter == 0 && UITopBar.mRobotFilter == 0)
            return true;
        if (UITopBar.mEsFilter == 0 && UITopBar.mRobotFilter == 2)
            return td.HasAnyRobot();
        else if (UITopBar.mEsFilter == 0 && UITopBar.mRobotFilter == 1)
            return !td.HasAnyRobot();
        else if (UITopBar.mEsFilter == 2 && UITopBar.mRobotFilter == 1)
            return !td.IsWithPartner && !td.HasAnyRobot() ;
        else if (UITopBar.mEsFilter == 2 && UITopBar.mRobotFilter == 2)
            return !td.IsWithPartner && td.HasAnyRobot();
        else if (UITopBar.mEsFilter == 1 && UITopBar.mRobotFilter == 2)
            return td.IsWithPartner &&  td.HasAnyRobot();
        else if (UITopBar.mEsFilter == 1 && UITopBar.mRobotFilter == 1)
            return td.IsWithPartner && !td.HasAnyRobot();
        else if (UITopBar.mRobotFilter == 0 && UITopBar.mEsFilter == 1)
            return td.IsWithPartner;
        else if (UITopBar.mRobotFilter == 0 && UITopBar.mEsFilter == 2)
            return !td.IsWithPartner;
        else if(UITopBar.mRobotFilter == 2 || UITopBar.mEsFilter ==1)
        {
            bool isSitWithRobot = UITopBar.mRobotFilter == 2;
            bool isSitWithPartner = UITopBar.mEsFilter == 1;
            if (isSitWithRobot && !td.HasAnyRobot()) return false;
            if (isSitWithPartner && !td.IsWithPartner) return false ;
        }
        return true;
    }

    
   

    /// <summary>
    /// requestedList can be null; then only placeholder tables are shown.
    /// </summary>
    /// <param name="requestedList"></param>
    public void ShowTables(List<int> requestedList)
    {
        
        try
        {
            // canScroll stays false during the rebuild so that Update moves nothing; the catch
            // block sets it back to true if the rebuild fails.
            canScroll = false;
            foreach (var item in listBoxes)
            {
                item.Deactivate();
            }
            Tools.Log("1",true);
            
            List<int> idsToShow = null;
            try
            {
                idsToShow = FilterToList(requestedList);
            }
            catch(System.Exception ex)
            {
                Tools.LogError("Exception filter " + ex.Message);
                // If filtering throws, every known table is shown unfiltered.
                idsToShow = Constants.tablesInRoom.GetKeys();
            }
            if(idsToShow == null)
            {
                idsToShow = new List<int>();
            }
            // Padding with -1 guarantees at least three entries, one per visible slot; -1 marks a
            // placeholder table.
            while (idsToShow.Count < 3)
            {
                idsToShow.Add(-1);
            }
            
            ListBank.Instance.contents = new List<ItemTableContent>();
           
            containerPointer = 0;
            hypotenuse = defaultHypotenuse;
            
            // Sorting descending puts the -1 placeholders last. Each content's order is its
            // position i in this sorted list; ids not found in tablesInRoom are skipped, so orders
            // can have gaps.
            List<int> sortedIds = idsToShow.OrderByDescending(x => x).ToList();
            
            for (int i = 0; i < sortedIds.Count; i++)
            {
                TableData td = null;
                if (sortedIds[i] == -1)
                {
                    td = new TableData();
                    td.tableId = -1;
                    ItemTableContent itemTableContent = new ItemTableContent(i, td);
                    itemTableContent.isFakeTable = true;
                    ListBank.Instance.contents.Add(itemTableContent);
                    continue;
                }
                
                if (Constants.tablesInRoom.TryGet(sortedIds[i], out td))
                {
                    ListBank.Instance.contents.Add(new ItemTableContent(i, td));
                }
            }

            // With exactly three entries, the first two are swapped; for example, ids 9, 7, -1 end
            // up as 7, 9, -1.
            if(ListBank.Instance.contents.Count == 3)
            {
                ItemTableContent secondContent = ListBank.Instance.contents[1];
                ListBank.Instance.contents[1] = ListBank.Instance.contents[0];
                ListBank.Instance.contents[0] = secondContent;
            }
            
            for (int i = 0; i < listBoxes.Length; i++)
            {
                listBoxes[i].GetGameobject().SetActive(true);
                listBoxes[i].SetOrder(i, true);
            }
            for (int i = 0; i < listBoxes.Length; i++)
            {
                listBoxes[i].InitialLink();
            }
            SortChildrenDecending();
            canScroll = true;
        }
        catch (System.Exception ex)
        {
            canScroll = true;
            Tools.LogError("ShowTables error " + ex.Message);
            
        }
  }

    public ListBoxItem GetListBoxItemByOrder(int order)
    {
        for (int i = 0; i < listBoxes.Length; i++)
        {
            if (listBoxes[i].GetCurrentOrder() == order)
            {
                return listBoxes[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Order 0 maps to the entry at containerPointer, and orders 1 and 2 to the next entries modulo
    /// the list count. For example, with 5 entries and the pointer at 4, the orders give indices 4,
    /// 0 and 1. Any other order returns null.
    /// </summary>
    public ItemTableContent GetContentByOrder(int order)
    {
        int firstItemIndex = containerPointer;
        int secondItemIndex = (containerPointer + 1);
        int thirdItemIndex = (containerPointer + 2);
        int listCount = ListBank.Instance.contents.Count;
        
        
        if (order == 0)
        {
            return ListBank.Instance.contents[firstItemIndex];
        }
        else if (order == 1)
        {
            return ListBank.Instance.contents[secondItemIndex % listCount];
        }
        else if (order == 2)
        {
            return ListBank.Instance.contents[thirdItemIndex % listCount];
        }

        return null;
    }

    int GetContentIndex(int id)
    {
        int index = 0;
        if (id == 3)
            index = 0;
        else if (id < 3)
            index = ListBank.Instance.getListLength() - (3 - id);
        else
            index = id - 3;

        while (index < 0)
        {
            index += ListBank.Instance.getListLength();
        }
        index %= ListBank.Instance.getListLength();
        index -= 1;
        return index;

    }

    /// <summary>
    /// True when UpdatedNext item which is goes to the left. 
    /// False when UpdatedPrev item which goes the right.
    /// 
    /// </summary>
    /// <param name="updatedNext"></param>
    public void LeftShowingItemChanged(bool updatedNext)
    {

        int newIndex = updatedNext ? containerPointer + 1 : containerPointer - 1;
        if (newIndex >= ListBank.Instance.contents.Count)
            newIndex = 0;
        if (newIndex < 0)
            newIndex = ListBank.Instance.contents.Count - 1;

        containerPointer = newIndex;



    }

    // Update is called once per frame
    void Update()
    {


        // While a snap runs or the list is rebuilding, input is ignored and lastDiffPosition is
        // zeroed, so no stale drag delta remains.
        if (snapping > 0)
        {
            lastDiffPosition = 0f;
            return;
        }

        if (!canScroll)
        {
            lastDiffPosition = 0f;
            return;
        }
        if (!isTouchingDevice)
        {
            storeMousePosition();

        }
        else if (Input.touchCount > 0)
        {
            storeFingerPosition();
        }

        // Each frame applies the current step, subtracts it from the remaining distance, and sets
        // the next step to slidingFactorForGeneral of what is left. For example, with 100 left and
        // a factor of 0.2: step 20, then 80 left and the next step is 16. When frames reaches
        // zero, alignToCenter applies the rest at once, the slide state is cleared and
        // setSlidingEffect starts the snap.
        if (!keepSliding)
            return;
        frames--;
        if (frames == 0)
        {
            keepSliding = false;
            if (TableListPositionControl.Instance.alignToCenter)
            {
                current = slidingDistanceLeft_L.x ;
                UpdatePosition(current);
            }
            slidingDistanceLeft_L = Vector3.zero;
            slidingDistance_L = Vector3.zero;

            setSlidingEffect();
            snappingForHere--;
            return;
        }

        current = slidingDistance_L.x;
        slidingDistanceLeft_L -= slidingDistance_L;
        slidingDistance_L = Vector3.Lerp(Vector3.zero, slidingDistanceLeft_L, TableListPositionControl.Instance.slidingFactorForGeneral);
        UpdatePosition(current);
    }

    /// <summary>
    /// Moves every item by val. If any item reports a change, every item is relinked to the content
    /// for its current order and the siblings are re-sorted.
    /// </summary>
    private void UpdatePosition(float val)
    {
        bool updated = false;
        foreach (var item in listBoxes)
        {
            if(item.updatePosition(new Vector3(val,0,0)))
            {
                updated = true;
            }
        }
        if (updated)
        {
            for (int i = 0; i < listBoxes.Length; i++)
            {
                listBoxes[i].UpdateContent(GetContentByOrder(listBoxes[i].GetCurrentOrder()));
            }
            SortChildrenDecending();
        }

    }
    private float current;
    private int frames;
    private bool keepSliding;
    /// <summary>
    /// Reads through Instance, so an instance must have awoken first.
    /// </summary>
    public static int NumOfListBox
    {
        get
        {
            return Instance.listBoxes.Length;
        }
    }
    /// <summary>
    /// Scaled horizontal drag delta of the latest input frame, shared statically and zeroed while
    /// input is blocked.
    /// </summary>
    public static float lastDiffPosition;


    /// <summary>
    /// A press records the start point. Each held frame converts the pointer to world space at
    /// canvasDistance, divides the delta by the parent's x scale and multiplies it by sensivity,
    /// adds it to the remaining slide and restarts the frame countdown. Example: delta 2, parent
    /// scale 0.5, sensivity 0.05 gives 2 / 0.5 * 0.05 = 0.2.
    /// </summary>
    void storeMousePosition()
    {
        if (Input.GetMouseButtonDown(0))
        {
            lastInputWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, canvasDistance));

        }
        else if (Input.GetMouseButton(0))
        {



            currentInputWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, canvasDistance));
            deltaInputWorldPos = currentInputWorldPos - lastInputWorldPos;
            snappingForHere++;
            lastDiffPosition = (deltaInputWorldPos / transform.parent.localScale.x * sensivity).x;
            slidingDistanceLeft_L += new Vector3(lastDiffPosition, 0f, 0f);
            slidingDistance_L = Vector3.Lerp(Vector3.zero, slidingDistanceLeft_L, TableListPositionControl.Instance.slidingFactorForGeneral);
            frames = TableListPositionControl.Instance.slidingFrames;
            keepSliding = true;

            lastInputWorldPos = currentInputWorldPos;
        }
        else if (Input.GetMouseButtonUp(0))
        {
        }
    }

    /// <summary>
    /// Gives lower sibling indices to items with a larger local z, ordering the siblings from far
    /// to near.
    /// </summary>
    void SortChildrenDecending()
    {
        List<Transform> items = listBoxes.Select(x => x.GetTransform()).ToList();
        var res =items.OrderByDescending(x => x.localPosition.z);
        for (int j = 0; j < res.Count(); j++)
        {
            res.ElementAt(j).SetSiblingIndex(j);
        }
    }
    /// <summary>
    /// Touch version of storeMousePosition using the first touch; only the Began and Moved phases
    /// are handled.
    /// </summary>
    void storeFingerPosition()
    {
        if (Input.GetTouch(0).phase == TouchPhase.Began)
        {
            lastInputWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, canvasDistance));

        }
        else if (Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            currentInputWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, canvasDistance));
            deltaInputWorldPos = currentInputWorldPos - lastInputWorldPos;
            snappingForHere++;
            lastDiffPosition = (deltaInputWorldPos / transform.parent.localScale.x * sensivity).x;
            slidingDistanceLeft_L += new Vector3(lastDiffPosition, 0f, 0f);
            slidingDistance_L = Vector3.Lerp(Vector3.zero, slidingDistanceLeft_L, TableListPositionControl.Instance.slidingFactorForGeneral);
            frames = TableListPositionControl.Instance.slidingFrames;
            keepSliding = true;

            lastInputWorldPos = currentInputWorldPos;
        }
    }
    Vector3 slidingDistance_L;
    Vector3 slidingDistanceLeft_L;
    /// <summary>
    /// Hands each item a snap distance. This is the last drag delta divided by the parent's x
    /// scale, or with alignToCenter, 180 minus the currentAngle of the item found nearest to 180;
    /// for example, an angle of 170 gives 10.
    /// </summary>
    void setSlidingEffect()
    {
        Vector3 snapDistance = deltaInputWorldPos / transform.parent.localScale.x;


        if (alignToCenter)
        {
            ListBoxItem centerItem = FindMinumumCloseItemToCenter();
            float alpha = 180 - centerItem.currentAngle;
            snapDistance = new Vector3(alpha, 0, 0);
        }

        foreach (var item in listBoxes)
        {
            item.setSlidingDistance(snapDistance);
        }
    }
    /// <summary>
    /// Starts with the first item and switches to any later item whose angle lies closer to 180
    /// than the current choice's.
    /// </summary>
    ListBoxItem FindMinumumCloseItemToCenter()
    {
        ListBoxItem closest = null;

        foreach (var item in listBoxes)
        {
            if (closest == null)
            {
                closest = item;
            }
            else
            {
                float dif = Mathf.Abs(item.CurrentAngle) - 180;


                if (Mathf.Abs(dif) < Mathf.Abs(closest.CurrentAngle - 180))
                {
                    closest = item;
                }
            }
        }

        return closest;


    }


}
