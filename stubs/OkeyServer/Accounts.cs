// Stand-in for the game's web API / server (not rebuilt): the player accounts, kept in memory for both the web API and the room server.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;

public class Account
{
    public string Username, Password, Nick, Avatar;
    public int Points, Won, Lost, Abandoned;
    public bool Guest;
    // The Facebook access token this account was registered with (null for other accounts).
    public string FacebookToken;
    // Package expiry dates (DateFormat, empty: none) and the private rooms open to this account.
    public string PaidExpire = string.Empty, SuperExpire = string.Empty, CharismaticExpire = string.Empty;
    public List<string> PrivateRooms = new List<string>();
    const string DateFormat = "dd.MM.yyyy HH:mm:ss";

    // Gives the package (social, super or charismatic) for that many days from now; false for another kind.
    public bool Grant(string kind, int days)
    {
        string expire = DateTime.Now.AddDays(days).ToString(DateFormat, CultureInfo.InvariantCulture);
        if (kind == "social")
            PaidExpire = expire;
        else if (kind == "super")
            SuperExpire = expire;
        else if (kind == "charismatic")
            CharismaticExpire = expire;
        else
            return false;
        return true;
    }

    // Whether a package's expiry date is still ahead.
    public static bool Valid(string expire)
    {
        DateTime date;
        return DateTime.TryParseExact(expire, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) && date > DateTime.Now;
    }
}

public static class Accounts
{
    private static readonly ConcurrentDictionary<string, Account> accounts = new ConcurrentDictionary<string, Account>();

    public static Account Find(string username)
    {
        Account account;
        if (username != null && accounts.TryGetValue(username, out account))
            return account;
        return null;
    }

    // Returns the account stored under its username: the given one, or the one that already had that name.
    public static Account Add(Account a)
    {
        return accounts.GetOrAdd(a.Username, a);
    }

    public static IEnumerable<Account> All
    {
        get { return accounts.Values; }
    }
}
