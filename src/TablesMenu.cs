/*
 * Lobby panel for the table list. Start registers the panel and lists the known table ids, using
 * an empty list without room data. When the player is not connected or not in a room, it runs
 * FindAndConnectQuickRoom. That coroutine reuses Constants.lastConnectedRoom if it is set while in
 * a room; otherwise it asks QuickPlay for a server, port and room id and stores them as a new
 * Game. BeConnected then hands that Game to ConnectToServer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TablesMenu : MenuPanel
{
	public InitialData initData;
	public MasaKurPopup masaKurPopup;

	void Start()
	{
		GUIManager.Instance.SetPanel (this);

		if(Constants.tablesInRoom == null)
			TableListPositionControl.Instance.ShowTables(new List<int>());
		else
			TableListPositionControl.Instance.ShowTables(Constants.tablesInRoom.GetKeys());

		// Stopping by name works only because the coroutine is started with the string form too.
		StopCoroutine("FindAndConnectQuickRoom");

		if(!GameManager.Instance.IsConnected() || !GameManager.Instance.IsPlayerInRoom())
			StartCoroutine("FindAndConnectQuickRoom");

		Tools.Log("Tables CheckRateGif", true);

		GameManager.Instance.CheckRateGift();
		Enter();
	}

	

	IEnumerator FindAndConnectQuickRoom()
	{
		if(!GameManager.Instance.IsPlayerInRoom() || Constants.lastConnectedRoom == null)
		{
			bool found = false;
			bool answered = false;
			// Cleared first, so an unanswered or failed request leaves no stale room behind.
			Constants.lastConnectedRoom = null;

			HTTPController.instance.QuickPlay((data) =>{
				// Set first: the callback also comes for a failed request (data null).
				answered = true;
				SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(data);
				SimpleJSON.JSONNode ip = root["server"];
				SimpleJSON.JSONNode port = root["port"];
				SimpleJSON.JSONNode roomId = root["roomid"];
				Constants.lastConnectedRoom = new Game();
				Constants.lastConnectedRoom.ip = ip;
				// A port that is not a number makes int.Parse throw inside the callback.
				Constants.lastConnectedRoom.port = int.Parse(port);
				Constants.lastConnectedRoom.roomId = roomId;
				found = true;
			});

			// Waits one frame at a time for the answer; without a room in it, nothing is connected.
			while(!answered)
			{
				yield return null;
			}
			if(!found)
				yield break;
		}

		StartCoroutine(BeConnected(Constants.lastConnectedRoom));
	}

	private IEnumerator BeConnected(Game target)
	{
		// Arguments go in this order: ip, port, roomId, "1" or "0" for playNow, then roomname.
		GameManager.Instance.ConnectToServer(new string[]{target.ip, "" + target.port, target.roomId, (target.playNow ? "1" : "0"), target.roomname});
		yield return null;
	}

	public void OnPlayNow()
	{
		// When a seat is found, nothing more is done here.
		if(!Constants.FindSomewheretoSit(null))
		{
			Tools.Log("There is no board to sit!!!", true);
			UICreateBoard.sitFakeTable = true;
			SocketController.getInstance().SendMasaKur(false);
			return;
		}
	}
}
