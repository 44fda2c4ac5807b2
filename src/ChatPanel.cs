/*
 * Keeps the shared chat history in Constants.allChats. appendText and appendAutomatedText turn
 * incoming text into Chat records through writeMessage, which stores them and raises
 * OnChatHandlerReceived. filteredChat rebuilds filteredChatList for the lobby or the current
 * table, according to selectedChatAreaType. Swear filtering masks matches of the Pattern.patt
 * regexes, and checkWords counts those matches after collapsing repeated letters.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class ChatPanel : MonoBehaviour {
	public ChatPanel()
	{

	}
	public delegate void OnChatHandler(Chat lastChat);
	/// <summary>
	/// Raised by writeMessage with each chat it stores, which is every chat whose type is not 3.
	/// </summary>
	public static event OnChatHandler OnChatHandlerReceived;

	public static int selectedChatAreaType = 2; //1: Lobby, 2: Game

	static int count = 0;

	public static List<Chat> filteredChatList = new List<Chat>();

	/// <summary>
	/// Regex alternation matching &lt;, &gt;, a literal pipe, a backslash, &amp; or a line feed
	/// followed by a carriage return; checkWords turns each into a space.
	/// </summary>
	public static string unwantedChars = "<|>|\\|\\\\|\\&|\\n\\r";

	public static void filteredChat()
	{
		// Rebuilt from scratch on each call, so a selectedChatAreaType other than 1 or 2 leaves
		// the list empty.
		filteredChatList.Clear ();

		if(selectedChatAreaType == 2)
		{
			//TABLE GAME CHAT

			foreach(Chat c in Constants.allChats)
			{
				// A game chat is kept only when a table is set and the chat's room and table both
				// match the current ones.
				if(c.chatType == 2 && c.roomId == System.Convert.ToInt32(Constants.lastConnectedRoom.roomId) && Constants.tableData != null && c.tableId == Constants.tableData.tableId)
				{
					filteredChatList.Add(c);
				}
			}
		}
		else if(selectedChatAreaType == 1)
		{
			//LOBBY CHAT

			foreach(Chat c in Constants.allChats)
			{
				if(c.chatType == 1 && c.roomId == System.Convert.ToInt32(Constants.lastConnectedRoom.roomId))
				{
					filteredChatList.Add(c);
				}
			}
		}
	}

	public static Chat appendText(string senderNick, string msg, int _chatType)
	{
		if (senderNick == "Oda Mesaji") {
			Constants.lastConnectedRoom.message = msg;
		}
		if (senderNick == "Zenvono" || senderNick == "Oda Mesaji")
			return writeMessage (msg, senderNick, false, string.Empty, string.Empty, _chatType);
		if (senderNick == string.Empty){
			return writeMessage (msg, senderNick, false, string.Empty, string.Empty, _chatType);
		}
		// Ignored senders get null, and nothing is stored for them.
		if (count <= 250 && !Constants.profile.isIgnoredPlayer (senderNick)) {
			string tmpStr = string.Empty;
			Profile player = Constants.GetProfileByUsername (senderNick);

			string displayNick = string.Empty;
			string realNick = string.Empty;
			bool isBlue = false;

			// Unknown senders keep the name they arrived with; known senders show their profile
			// nick, marked blue when they are super and use the super nick.
			if (player == null) {
				displayNick = senderNick;
				realNick = displayNick;
			} else {
				displayNick = player.GetNick ();
				realNick = displayNick;
				if (player.isSuper && player.useSuperNick) {
					isBlue = true;
				}
			}
			// Type 1 masks matched words with ****, type 2 also blanks the whole message once any
			// mask appears, and any other value leaves the text unfiltered.
			int swearFilterType = Constants.profile.getSwearFilterType ();

			tmpStr = msg;
			if (swearFilterType == 1) {
				tmpStr = filterInput (tmpStr);
			} else if (swearFilterType == 2) {
				tmpStr = filterInput (tmpStr);
				if (tmpStr.IndexOf ("****") != -1) {
					tmpStr = "*** *** ***";
				}
			}

			return writeMessage (tmpStr, realNick, isBlue, senderNick, displayNick, _chatType);
		}
		return null;
	}

	public static void appendAutomatedText(string _text, int _chatType)
	{
		string tmpStr = _text;
		string senderId = string.Empty;
		string recipientId = string.Empty;
		Profile player;
		// The sender is the text before the first comma, and the recipient starts two characters
		// later and runs to the first apostrophe, so "u1, u2'..." gives u1 and u2. Math.Max makes
		// the recipient empty when the apostrophe is missing or comes earlier.
		if (tmpStr.IndexOf ("özel mesaj gönderdi...") > -1) {
			int commaPlace = tmpStr.IndexOf (",");
			senderId = tmpStr.Substring (0, commaPlace);
			recipientId = tmpStr.Substring (commaPlace + 2, Math.Max (0, tmpStr.IndexOf ("'") - (commaPlace + 2)));
			player = Constants.GetProfileByUsername (senderId);
			senderId = (!(player != null)) ? senderId : player.GetNick ();
			player = Constants.GetProfileByUsername (recipientId);
			recipientId = (!(player != null)) ? recipientId : player.GetNick ();
			tmpStr = senderId + ", " + recipientId + " kullanıcısına özel mesaj gönderdi...";
		}
		writeMessage ("<b>**" + tmpStr + "</b>", "default", false, string.Empty, string.Empty, _chatType);
	}

	/// <summary>
	/// When realNick has no profile, a blank Profile carrying only that username is used. The room
	/// id falls back to 0 without a connected room. tableId is the current table for type 2, -1 for
	/// type 1, and unset otherwise. Type 3 chats are returned but neither stored nor announced.
	/// </summary>
	static Chat writeMessage(string msgstr, string senderNick, bool isBlue, string realNick, string displayNick, int _chatType)
	{
		if (msgstr.Length < 1 || senderNick == "Oda Mesajı" || senderNick == "Zenvono")
			return null;
		if (string.IsNullOrEmpty (realNick))
			return null;
		Profile profile = Constants.GetProfileByUsername (realNick);
		if (profile == null){
			profile = new Profile ();
			profile.un = realNick;
		}
		string str = string.Empty;
		string senderName = senderNick;
		if (displayNick != string.Empty)
			senderName = displayNick;
		if (senderName != "default") {
			if (isBlue) {
				str = "<FONT COLOR=\"#0000ff\"><b>" + senderName + " : </b></FONT>";
			}else{
				str = "<b>" + senderName + " : </b>";
			}
		}
		str += msgstr;
		Chat chat = new Chat ();
		chat.chatMessage = msgstr;
		chat.UserNick = profile.GetNick ();
		chat.userAvatar = profile.avatar;
		chat.date = DateTime.Now;
		chat.chatType = _chatType;
		chat.roomId = (Constants.lastConnectedRoom != null) ? System.Convert.ToInt32 (Constants.lastConnectedRoom.roomId) : 0;
		chat.zenvonoUserName = profile.un;
		if (_chatType == 2) {
			chat.tableId = Constants.tableData.tableId;
		} else if (_chatType == 1) {
			chat.tableId = -1;
		}
		if (_chatType != 3) {
			Constants.allChats.Add (chat);
			if (OnChatHandlerReceived != null)
				OnChatHandlerReceived (chat);
		}
		return chat;
	}

	/// <summary>
	/// Returns three strings: the cleaned text, how many patterns matched it (each counted once),
	/// and the space-split word count minus that number. For example, "a b c" with one matching
	/// pattern gives "a b c", "1", "2".
	/// </summary>
	public static string[] checkWords(string str)
	{
		string modifyStr = str;
		modifyStr = Regex.Replace(modifyStr, unwantedChars, " ");
		modifyStr = remSameChars(modifyStr);
		modifyStr = modifyStr.Replace("þ", "ş");
		modifyStr = modifyStr.Replace("Þ", "Ş");
		modifyStr = modifyStr.Replace("ð", "ğ");
		modifyStr = modifyStr.Replace("Ð", "Ğ");
		modifyStr = modifyStr.Replace("ý", "ı");
		modifyStr = modifyStr.Replace("Ý", "İ");
		modifyStr = modifyStr.Replace("Þ", "Ş");
		modifyStr = modifyStr.Replace("Þ", "Ş");
		modifyStr = modifyStr.Replace("Þ", "Ş");

		int cnt = 0;

		for (int i = 0; i < Pattern.patt.Length; i++)
		{
			Regex regex = new Regex(Pattern.patt[i], RegexOptions.IgnoreCase | RegexOptions.NonBacktracking);

			if (regex.IsMatch(modifyStr))
			{
				cnt++;
			}
		}

		string[] words = modifyStr.Split(Convert.ToChar(" "));
		int wordCount = words.Length - cnt;

		return new string [3]{modifyStr,cnt.ToString(), wordCount.ToString()};
	}

	/// <summary>
	/// Caps each run of one character at six copies, and cuts the text off as soon as a second run
	/// reaches five. For example, "aaaaaaaa" becomes "aaaaaa", and "aaaaabbbbbcc" becomes
	/// "aaaaabbbbb".
	/// </summary>
	public static string remSameChars(string message)
	{
		int repeatLimiter = 0;
		int counter = 1;
		char prevLetter = '_';
		string newMessage = string.Empty;

		for (int i = 0; i < message.Length; i++)
		{
			char letter = message[i];

			// Copies past the sixth fail both branches and are dropped.
			if ((letter == prevLetter) && (counter <= 5))
			{
				newMessage += letter.ToString ();
				counter++;

				if (counter == 5)
				{
					repeatLimiter++;
				}

				if (repeatLimiter == 2)
				{
					return newMessage;
				}
			}
			else if (letter != prevLetter)
			{
				newMessage += letter.ToString();
				counter = 1;
				prevLetter = letter;
			}
		}

		return newMessage;
	}

	/// <summary>
	/// Each match's text is replaced everywhere it occurs in the string, not only at the match
	/// position. A match that begins with a space keeps that space before the mask.
	/// </summary>
	private static string reReplace(string str, string rep) {
		for (int i = 0; i < Pattern.patt.Length; i++) {
			Regex regex = new Regex(Pattern.patt [i], RegexOptions.IgnoreCase | RegexOptions.NonBacktracking);

			if (regex.IsMatch (str)) {
				foreach (Match match in regex.Matches(str))
				{
					bool startedWithSpace = false;
					char firstChar = match.Value[0];
					if (firstChar.ToString () == " ")
					{
						startedWithSpace = true;
					}

					if (startedWithSpace)
					{
						str = str.Replace (match.Value, " " + rep);
						continue;
					}

					str = str.Replace (match.Value, rep);
				}
			}
		}

		return str;
	}

	/// <summary>
	/// Masking runs before the look-alike letters are remapped, so the patterns see the text as
	/// received. Any exception yields an empty string.
	/// </summary>
	private static string filterInput(string str) {
		string returnStr = string.Empty;
		try {
			string modifyStr = str;
			modifyStr = reReplace (modifyStr, "****");
			modifyStr = modifyStr.Replace (":~", ";");
			modifyStr = modifyStr.Replace ("þ", "ş");
			modifyStr = modifyStr.Replace ("Þ", "Ş");
			modifyStr = modifyStr.Replace ("ð", "ğ");
			modifyStr = modifyStr.Replace ("Ð", "Ğ");
			modifyStr = modifyStr.Replace ("ý", "ı");
			modifyStr = modifyStr.Replace ("Ý", "İ");
			returnStr = modifyStr;
		} catch (Exception ex) {
			returnStr = string.Empty;
		}
		return returnStr;
	}

	public static void clearTableChats(int tableId, int roomId)
	{
		try{
			List<Chat> clearedChatList = new List<Chat>();

			foreach (Chat c in Constants.allChats) {
				// Only type 2 chats of the given room and table are dropped; lobby chats and other
				// tables survive.
				if (c.chatType != 2 || roomId != c.roomId || (c.roomId == roomId && c.tableId != tableId)) {
					clearedChatList.Add (c);
				}
			}
			Constants.allChats.Clear ();
			Constants.allChats = clearedChatList;
		}catch(Exception e){
			Debug.LogError ("CHAT Error clearTableChats ");
		}
	}

	public static void clearRoomChats(int roomId)
	{
		List<Chat> clearedChatList = new List<Chat>();

		// Keeps only chats of the given room and discards chats of every other room.
		foreach (Chat c in Constants.allChats) {
			if (c.roomId == roomId) {
				clearedChatList.Add (c);
			}
		}
		Constants.allChats.Clear ();
		Constants.allChats = clearedChatList;
	}
}
