// Stand-in for the game's web API / server (not rebuilt): the HTTP API on 127.0.0.1, reached as a proxy, answering by path whatever the host.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

/// <summary>
/// A plain HTTP/1.1 server over a TcpListener on the loopback address. The game reaches it as its
/// http_proxy, so request lines carry absolute URLs (http://game.example/mobileClient/login.php?...);
/// only the file name of the path is used. Every reply is closed after it is sent.
/// </summary>
public sealed class WebApi : IDisposable
{
    // Points given on the first initial-data request of each account per day (--daily-bonus N).
    public static int DailyBonus = 0;
    // The version the API reports (--version V); the client's own version by default, so no update is asked.
    public static string Version = "1.421";
    // When set (by a test), every request is answered with this text instead, as an API in trouble answers: an empty body or an error page.
    public static string ErrorPage = null;
    public const string RoomId = "1";
    public const string RoomName = "Salon 1";
    public const string RateUsUrl = "http://game.example/mobileClient/rateUs.php";
    public const int StartingPoints = 1000;
    public const string DefaultAvatar = "1";

    private static int guestCount = 0;
    private static int facebookCount = 0;

    private readonly TcpListener listener;
    private readonly int roomPort;
    private readonly ConcurrentDictionary<string, DateTime> bonusGiven = new ConcurrentDictionary<string, DateTime>();
    private readonly ConcurrentDictionary<string, bool> loggedIn = new ConcurrentDictionary<string, bool>();

    public int Port { get; private set; }

    // The support reports received, each as "un: sikayetBasligi / sikayet".
    public readonly ConcurrentQueue<string> SupportMails = new ConcurrentQueue<string>();

    public WebApi(int port, int roomPort)
    {
        this.roomPort = roomPort;
        listener = ServerHost.Listen(port, Serve);
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Dispose()
    {
        listener.Stop();
    }

    public static Account NewAccount(string username, string password, bool guest)
    {
        return new Account
        {
            Username = username,
            Password = password,
            Nick = string.Empty,
            Avatar = DefaultAvatar,
            Points = StartingPoints,
            Guest = guest
        };
    }

    private void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                // Latin-1 keeps one char per byte, so Content-Length can be read as a char count.
                StreamReader reader = new StreamReader(stream, Encoding.Latin1);
                string requestLine = reader.ReadLine();
                if (string.IsNullOrEmpty(requestLine))
                    return;

                int contentLength = 0;
                string line;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0 && line.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                        contentLength = int.Parse(line.Substring(colon + 1).Trim());
                }

                char[] body = new char[contentLength];
                int read = 0;
                while (read < contentLength)
                {
                    int n = reader.Read(body, read, contentLength - read);
                    if (n <= 0)
                        break;
                    read += n;
                }

                string[] parts = requestLine.Split(' ');
                string target = parts.Length > 1 ? parts[1] : "/";
                string path = target;
                string query = string.Empty;
                int questionMark = target.IndexOf('?');
                if (questionMark >= 0)
                {
                    path = target.Substring(0, questionMark);
                    query = target.Substring(questionMark + 1);
                }

                Dictionary<string, string> fields = new Dictionary<string, string>();
                ParseFields(query, fields);
                ParseFields(new string(body, 0, read), fields);

                string name = path.Substring(path.LastIndexOf('/') + 1);
                string reply = Answer(name, fields);
                Console.WriteLine("web api: " + name + " -> " + (reply ?? "404"));

                byte[] replyBytes = Encoding.UTF8.GetBytes(reply ?? string.Empty);
                string head = (reply == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\n"
                    + "Content-Type: text/plain; charset=utf-8\r\n"
                    + "Content-Length: " + replyBytes.Length + "\r\n"
                    + "Connection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(replyBytes, 0, replyBytes.Length);
                stream.Flush();
            }
            catch (Exception e)
            {
                Console.WriteLine("web api error: " + e.Message);
            }
        }
    }

    private static void ParseFields(string text, Dictionary<string, string> fields)
    {
        if (string.IsNullOrEmpty(text))
            return;
        foreach (string pair in text.Split('&'))
        {
            if (pair.Length == 0)
                continue;
            int equals = pair.IndexOf('=');
            string key = equals >= 0 ? pair.Substring(0, equals) : pair;
            string value = equals >= 0 ? pair.Substring(equals + 1) : string.Empty;
            fields[Decode(key)] = Decode(value);
        }
    }

    private static string Decode(string text)
    {
        return Uri.UnescapeDataString(text.Replace('+', ' '));
    }

    private static string Field(Dictionary<string, string> fields, string key)
    {
        string value;
        return fields.TryGetValue(key, out value) ? value : string.Empty;
    }

    private static string Json(object value)
    {
        return JsonConvert.SerializeObject(value);
    }

    /// <summary>
    /// The reply body for one API file name, or null for an unknown one (answered 404).
    /// </summary>
    private string Answer(string name, Dictionary<string, string> fields)
    {
        if (ErrorPage != null)
            return ErrorPage;
        switch (name)
        {
            case "login.php": return Login(Field(fields, "username"), Field(fields, "password"));
            case "guestLogin.php": return GuestLogin();
            case "socialLogin.php": return SocialLogin(Field(fields, "access_token"));
            case "register.php": return Register(fields);
            case "initialData.php": return InitialData(Field(fields, "loginState"));
            case "version.php": return Json(new { version = Version });
            case "quickPlay.php": return Json(new { server = "127.0.0.1", port = roomPort.ToString(), roomid = RoomId, roomname = RoomName });
            case "playerCount.php": return Json(new { count = loggedIn.Count.ToString() });
            case "privateRooms.php": return PrivateRooms(Field(fields, "username"));
            case "profileAPI.php": return ProfileApi(Field(fields, "command"), Field(fields, "new_supernick"), Field(fields, "loginState"));
            case "supportMail.php": return SupportMail(fields);
        }
        return null;
    }

    // Every login hands out the account's username as its login_state, the token the client sends back.
    private static string LoginReply(Account account)
    {
        return Json(new { status = "1", username = account.Username, login_state = account.Username });
    }

    private string Login(string username, string password)
    {
        Account account = Accounts.Find(username);
        if (account == null || account.Guest || account.Password != password)
            return "test(" + Json(new { status = "0", username = string.Empty, login_state = string.Empty }) + ");";
        return "test(" + LoginReply(account) + ");";
    }

    private string GuestLogin()
    {
        Account account = AddNumbered("mymobile_", ref guestCount, true);
        return Json(new { status = "1", cvalue = account.Username });
    }

    // A new account without password, named by the prefix and the first number not taken.
    private static Account AddNumbered(string prefix, ref int count, bool guest)
    {
        while (true)
        {
            Account created = NewAccount(prefix + Interlocked.Increment(ref count), string.Empty, guest);
            if (Accounts.Add(created) == created)
                return created;
        }
    }

    private string SocialLogin(string token)
    {
        Account account = FindByFacebookToken(token);
        if (account == null)
            return Json(new { status = "0", username = string.Empty, login_state = string.Empty });
        return LoginReply(account);
    }

    private static Account FindByFacebookToken(string token)
    {
        if (string.IsNullOrEmpty(token))
            return null;
        return Accounts.All.FirstOrDefault(a => a.FacebookToken == token);
    }

    private string Register(Dictionary<string, string> fields)
    {
        string source = Field(fields, "source");
        if (source == "facebook")
        {
            string token = Field(fields, "access_token");
            if (string.IsNullOrEmpty(token))
                return Json(new { status = "0", error = "Access token eksik.", source = source });
            if (FindByFacebookToken(token) != null)
                return Json(new { status = "0", error = "Bu Facebook hesabı zaten kayıtlı.", source = source });
            Account account = AddNumbered("facebook_", ref facebookCount, false);
            account.FacebookToken = token;
            return LoginReply(account);
        }

        // Type 1 registers a username, type 2 an email address as the username.
        string username = Field(fields, "zenvono") == "2" ? Field(fields, "email") : Field(fields, "username");
        string password = Field(fields, "password");
        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            return Json(new { status = "0", error = "Kullanıcı adı ve şifre giriniz.", source = source });

        Account newAccount = NewAccount(username, password, false);
        if (Accounts.Add(newAccount) != newAccount)
            return Json(new { status = "0", error = "Bu kullanıcı adı zaten alınmış.", source = source });
        return LoginReply(newAccount);
    }

    private string InitialData(string loginState)
    {
        Account account = Accounts.Find(loginState);
        if (account == null)
            return "-1";
        loggedIn[account.Username] = true;

        int bonus = 0;
        if (DailyBonus > 0)
        {
            DateTime last;
            if (!bonusGiven.TryGetValue(account.Username, out last) || last != DateTime.Today)
            {
                bonusGiven[account.Username] = DateTime.Today;
                bonus = DailyBonus;
                account.Points += bonus;
            }
        }

        var data = new
        {
            version = Version,
            daily_bonus = new { bonus = bonus.ToString(), days = bonus > 0 ? "1" : "0" },
            rateUs = new { url = RateUsUrl },
            profile = ProfileOf(account),
            rooms = new[] { RoomJson(RoomId, RoomName, loggedIn.Count, "normal") }
        };
        return Json(new { zenvono = data });
    }

    private static object ProfileOf(Account account)
    {
        return new
        {
            un = account.Username,
            supernick = account.Nick ?? string.Empty,
            use_supernick = string.IsNullOrEmpty(account.Nick) ? "0" : "1",
            paid_exp = account.PaidExpire,
            avatar = account.Avatar,
            super_exp = account.SuperExpire,
            charismatic_expire = account.CharismaticExpire,
            score = account.Points.ToString(),
            won = account.Won.ToString(),
            lost = account.Lost.ToString(),
            drawn = "0",
            exp = "0",
            abandoned = account.Abandoned.ToString()
        };
    }

    // Each private room of the account, on this room server, numbered after the public room.
    private string PrivateRooms(string username)
    {
        Account account = Accounts.Find(username);
        List<string> names = account != null ? account.PrivateRooms : new List<string>();
        var rooms = names.Select((roomName, i) => RoomJson((i + 2).ToString(), roomName, 0, "private"));
        return Json(new { rooms = rooms });
    }

    // A room of the room server, as the room lists give it.
    private object RoomJson(string roomId, string roomName, int playerCount, string roomType)
    {
        return new
        {
            server = "127.0.0.1",
            port = roomPort.ToString(),
            roomid = roomId,
            roomname = roomName,
            playercount = playerCount.ToString(),
            multiplier = "1",
            roomtype = roomType
        };
    }

    private string ProfileApi(string command, string newSuperNick, string loginState)
    {
        if (command != "updateSuperNick")
            return Json(new { status = "-1", message = "Bilinmeyen komut.", use_supernick = "0" });

        Account account = Accounts.Find(loginState);
        if (account == null)
            return Json(new { status = "-1", message = "Oturum bulunamadı.", use_supernick = "0" });
        if (!Account.Valid(account.SuperExpire))
            return Json(new { status = "-1", message = "Süper rumuz için süper paket sahibi olmalısınız.", use_supernick = "0" });

        if (string.IsNullOrEmpty(newSuperNick))
        {
            account.Nick = string.Empty;
            return Json(new { status = "1", message = string.Empty, use_supernick = "0" });
        }

        bool taken = Accounts.All.Any(a => a != account && (a.Username == newSuperNick || a.Nick == newSuperNick));
        if (taken)
            return Json(new { status = "-1", message = "Bu rumuz kullanılıyor.", use_supernick = "0" });

        account.Nick = newSuperNick;
        return Json(new { status = "1", message = string.Empty, use_supernick = "1" });
    }

    private string SupportMail(Dictionary<string, string> fields)
    {
        if (string.IsNullOrWhiteSpace(Field(fields, "sikayet")))
            return Json(new { status = "0", error = "Şikayet metni boş.", source = "supportMail" });
        string mail = Field(fields, "un") + ": " + Field(fields, "sikayetBasligi") + " / " + Field(fields, "sikayet");
        Console.WriteLine("support mail from " + mail);
        SupportMails.Enqueue(mail);
        return Json(new { status = "1", error = string.Empty });
    }
}
