/*
 * Draws one lobby row for a table: its seats, player names, partner marker, room score and options
 * text. It also turns seat clicks into join requests. UpdateContent swaps the bound
 * ItemTableContent and moves the change subscription to it, so UpdateView redraws the row whenever
 * that content changes. Reset binds null, which leaves the row in its cleared state. SitTable
 * looks the table up in Constants.tablesInRoom and then sends a plain join, a bot-seat join, or
 * shows a message.
 */
using UnityEngine;
using UnityEngine.UI;

public class TableItemView : ListBoxItem
{
	public ItemTableContent itemContent;
	ItemTableContent prevItemContent;
	public Text textTableId;
	public SeatButton[] seatButtons;
	public GameObject goWithPartnerImage;
	public Text textTableScore;
    public Text textTableOptions;

    /// <summary>
    /// Static, so it is shared by every row: one sit request per two seconds for the whole list.
    /// After a click at t=10, a click at 11.9 returns (12 &gt; 11.9), while one at 12 passes.
    /// </summary>
    static float lastSitRequestTime = 0;

	void Start()
	{
		textTableScore.text = "" + GameManager.roomScore;
	}

	public override void UpdateContent(ItemTableContent newContent)
	{
		// Unsubscribes the outgoing content, so only the shown one stays subscribed, once.
		if (itemContent != null)
		{
			itemContent.OnTableContentChanged -= UpdateView;
		}
		prevItemContent = itemContent;
		itemContent = newContent;
		if (itemContent != null)
		{
			itemContent.OnTableContentChanged += UpdateView;
		}
		UpdateView ();
	}

	public override void Reset()
	{
		UpdateContent (null);
	}

	void UpdateView()
	{
		textTableScore.text = "" + GameManager.roomScore;
		// Fake tables show every seat as an empty, clickable seat with fixed options text and no
		// id.
		if(itemContent != null && itemContent.isFakeTable)
		{
			for(int i = 0; i < seatButtons.Length; i++)
			{
				seatButtons[i].DoActiveEmptySeat(true);
				seatButtons[i].DoActiveProfile(false, "");
			}
			if(goWithPartnerImage.activeSelf)
				goWithPartnerImage.SetActive(false);

			textTableOptions.text = "" + 2 + "OP,GÖSTERGELİ";
			textTableId.text = "";
		}
		else if(itemContent == null || itemContent.tableId <= 0 || !CanShow(CurrentAngle))
		{
			// Cleared state: with no content, a non-positive id, or CanShow false, even empty-seat
			// buttons are hidden. The id and options texts keep their last values.
			for(int i = 0; i < seatButtons.Length; i++)
			{
				seatButtons[i].DoActiveEmptySeat(false);
				seatButtons[i].DoActiveProfile(false, "");
			}
			if(goWithPartnerImage.activeSelf)
				goWithPartnerImage.SetActive(false);
		}
		else
		{
			textTableId.text = "" + itemContent.tableId;
			// The loop runs over playerNickNames, so seatButtons needs at least that many entries.
			// Free seats are clickable only on public tables.
			for(int i = 0; i < itemContent.playerNickNames.Length; i++)
			{
				string name = itemContent.playerNickNames[i];
				if(!string.IsNullOrEmpty(name))
				{
					seatButtons[i].DoActiveEmptySeat(false);
					seatButtons[i].DoActiveProfile(true, name);
				}
				else
				{
					seatButtons[i].DoActiveEmptySeat(itemContent.isPublic);
					seatButtons[i].DoActiveProfile(false, "");
				}
			}
			if(goWithPartnerImage.activeSelf != itemContent.IsWithPartner)
			{
				goWithPartnerImage.SetActive(itemContent.IsWithPartner);
			}
            textTableOptions.text = itemContent.matchLength + "OP," + (itemContent.isGosterge ? "GÖSTERGELİ" : "GÖSTERGESİZ");
        }
	}

	public void SitTable(int slot)
	{
		if (lastSitRequestTime + 2 > Time.time)
			return;

		// The time is stored before the null and id checks, so a click on an empty row still uses
		// up the two-second window.
		lastSitRequestTime = Time.time;

		if (itemContent == null || itemContent.tableId == 0)
			return;

		if(itemContent.isFakeTable)
		{
			UICreateBoard.sitFakeTable = true;
			SocketController.getInstance().SendMasaKur(false);
			return;
		}

		TableData table = null;
		// A table id missing from tablesInRoom makes the click do nothing.
		if(Constants.tablesInRoom.TryGet(itemContent.tableId, out table))
		{
			if (table.CheckProtected())
			{
				GUIManager.Instance.ShowMessage("Masa korumalı veya özel olduğu için davet edilmeden oturamazsınız.", "Uyarı", null, "Tamam", null, "iptal");
			}
			else if (table.CanUserSit((JoinType)slot))
			{
				// An empty seat joins with "id;slot;false" and a bot's seat with "id;slot;9" and
				// the true flag. A seat held by a person sends nothing.
				Profile player = table.GetPlayerByType((JoinType)slot);
				if (player == null)
				{
					GameManager.Instance.JoinTheGame(false, "" + table.tableId + ";" + slot + ";false");
				}
				else if (player.isBot)
				{
					GameManager.Instance.JoinTheGame(true, "" + table.tableId + ";" + slot + ";" + 9);
				}
			}
			else
			{
				Tools.Log("User can't seat", true);
			}
		}
	}
}
