using SimpleSQL;

public class PrivateChatList
{
    public PrivateChatList() { }
    [AutoIncrement, PrimaryKey]
    public int _id { get; set; }

    public string me { get; set; }

    public string user_name { get; set; }

    public long creatingDate { get; set; }

}
