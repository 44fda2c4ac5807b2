using System;
using System.Collections.Generic;
using SimpleSQL;
using UnityEngine;

public class PrivateChat
{
    public static Action<PrivateChat> OnMessageReceived;
    public static Action OnSetAllMessagesRead;
    public static Action OnDeleteConversation;
    public PrivateChat() { }

    public PrivateChat(int Id)
    {
        this.mid = Id;
    }

    [PrimaryKey, AutoIncrement]
    public int mid { get; set; }

    public long SendDate { get; set; }

    public string IdAccount { get; set; }

    public string IdSender { get; set; }

    public int IsPublic { get; set; }

    public string Subject { get; set; }

    public string Message { get; set; }

    public int IsSent { get; set; }

    public int IsRead { get; set; }

    public int SessionId { get; private set; }

    public static List<PrivateChat> Load(string idAccount = "", string idSender = "", int limit = 0)
    {
        string sqlPart = string.Empty;
        List<object> args = new List<object>();

        // settings only one value if it is set, and both if they are set.
        if (!string.IsNullOrEmpty(idAccount))
        {
            sqlPart = (string.IsNullOrEmpty(sqlPart) ? string.Empty : "AND ")
                + "(IdAccount = ?)";
            args.Add(idAccount);
        }
        if (!string.IsNullOrEmpty(idSender))
        {
            sqlPart += (string.IsNullOrEmpty(sqlPart) ? string.Empty : " AND ")
                + "(idSender = ?)";
            args.Add(idSender);
        }

        string sql = "SELECT * FROM PrivateChat" + (!string.IsNullOrEmpty(sqlPart) ? " WHERE " + sqlPart : string.Empty);

        sql += " ORDER BY SendDate DESC";

        if (limit > 0)
        {
            sql += " LIMIT " + limit;
        }

        return GameManager.Instance.dbManager.Query<PrivateChat>(sql, args.ToArray());
    }

    public static List<PrivateChat> LoadConversationMessages(string myAccount, string otherAccount = "", int limit = 0)
    {
        string sqlPart = "(IdAccount = ? OR IdSender = ?)";
        List<object> args = new List<object> { myAccount, myAccount };
        if (!string.IsNullOrEmpty(otherAccount))
        {
            sqlPart += " AND (IdAccount = ? OR IdSender = ?)";
            args.Add(otherAccount);
            args.Add(otherAccount);
        }

        string sql =  "SELECT * FROM PrivateChat WHERE " + sqlPart;

        sql += " ORDER BY SendDate DESC";

        if (limit > 0)
        {
            sql += " LIMIT " + limit;
        }

        return GameManager.Instance.dbManager.Query<PrivateChat>(sql, args.ToArray());
    }

    public static int GetUnreadMessageCount(string myAccount, string otherAccount = "")
    {
        try
        {
            string sqlPart = "(IdAccount = ? OR IdSender = ?)";
            List<object> args = new List<object> { myAccount, myAccount };
            if (!string.IsNullOrEmpty(otherAccount))
            {
                sqlPart += " AND (IdAccount = ? OR IdSender = ?)";
                args.Add(otherAccount);
                args.Add(otherAccount);
            }

            string sql = "SELECT COUNT(*) FROM PrivateChat WHERE " + sqlPart + " AND IsRead = 0";
            SimpleDataTable dTable = GameManager.Instance.dbManager.QueryGeneric(sql, args.ToArray());
            if (dTable != null)
            {
                foreach (SimpleDataRow row in dTable.rows)
                {
                    return int.Parse(row[0].ToString());
                }
            }

        }
        catch (System.Exception e)
        {
            Debug.LogError("GetUnreadMessageCount error " + e.Message);
        }

        return 0;
    }

    public static List<string> LoadDistinct(string me, int limit = 0)
    {
        string sql = @"SELECT IdAccount FROM (SELECT IdAccount, SendDate FROM  PrivateChat where IdSender=? UNION SELECT IdSender, SendDate FROM  PrivateChat where IdAccount=?) GROUP BY IdAccount ORDER BY MAX(SendDate) DESC";

        if (limit > 0)
        {
            sql += " LIMIT " + limit;
        }


        SimpleDataTable dTable = GameManager.Instance.dbManager.QueryGeneric(sql, me, me);
        List<string> result = new List<string>();
        if (dTable != null)
        {
            foreach (SimpleDataRow row in dTable.rows)
            {
                result.Add(row[0].ToString());
            }
        }

        GameManager.Instance.dbManager.Query<PrivateChat>(sql, me, me);

        return result;
    }

    public static void DeleteConversation(string myAccount, string otherAccount = "")
    {
        string sqlPart = "(IdAccount = ? OR IdSender = ?)";
        List<object> args = new List<object> { myAccount, myAccount };
        if (!string.IsNullOrEmpty(otherAccount))
        {
            sqlPart += " AND (IdAccount = ? OR IdSender = ?)";
            args.Add(otherAccount);
            args.Add(otherAccount);
        }

        string sql = "DELETE FROM PrivateChat WHERE " + sqlPart;

        GameManager.Instance.dbManager.Execute(sql, args.ToArray());

        if (OnDeleteConversation != null)
        {
            OnDeleteConversation();
        }
    }

    public static void InsertMessage(PrivateChat pChat)
    {
        pChat.SessionId = GameManager.sessionId;

        int result = GameManager.Instance.dbManager.Execute("INSERT INTO PrivateChat (SendDate, IdAccount, IdSender, IsPublic, Message, IsSent, SessionId, IsRead) " +
            "VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
            pChat.SendDate, pChat.IdAccount, pChat.IdSender, pChat.IsPublic, pChat.Message, pChat.IsSent, pChat.SessionId, pChat.IsRead);

        Debug.Log("InsertMessage " + result);

        if (OnMessageReceived != null)
        {
            OnMessageReceived(pChat);
        }
    }

    public static void DeleteMessage(int chatId)
    {
        GameManager.Instance.dbManager.Delete<PrivateChat>(new PrivateChat(chatId));
    }

    public static void SetAllMessagesRead(string myAccount, string otherAccount = "")
    {
        string sqlPart = "(IdAccount = ? OR IdSender = ?)";
        List<object> args = new List<object> { myAccount, myAccount };
        if (!string.IsNullOrEmpty(otherAccount))
        {
            sqlPart += " AND (IdAccount = ? OR IdSender = ?)";
            args.Add(otherAccount);
            args.Add(otherAccount);
        }
        string sql = "UPDATE PrivateChat SET IsRead = 1 WHERE " + sqlPart;
        GameManager.Instance.dbManager.Execute(sql, args.ToArray());
        if (OnSetAllMessagesRead != null)
        {
            OnSetAllMessagesRead();
        }
    }
}
