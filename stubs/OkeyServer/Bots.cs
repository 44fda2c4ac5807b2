// Stand-in for the game's room server (not rebuilt): the bots that take free seats so one person can play.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public sealed partial class RoomServer
{
    /// <summary>
    /// Seconds before bots take the free seats after a human sits (FirstRound tables: at once).
    /// </summary>
    const double BotFillDelay = 2.5;
    const double BotMoveDelay = 1.0;

    private int nextBotNumber = 1;

    private void ScheduleBotFill(ServerTable table, double delay)
    {
        Schedule(table, delay, () =>
        {
            if (!table.HasHumans)
                return;
            for (int i = 0; i < 4; i++)
            {
                if (table.Seats[i] == null)
                    SeatBot(table, i);
            }
            StartMatch(table);
        });
    }

    /// <summary>
    /// The bot enters the room (its profile), then sits; a bot taking over a seat mid-round plays
    /// the hand that is there.
    /// </summary>
    private void SeatBot(ServerTable table, int position)
    {
        string name = "Robot" + nextBotNumber++;
        table.Seats[position] = name;
        table.IsBot[position] = true;
        BroadcastRoom(Cmd.GET_PLAYERS, new JArray(BotJson(name)).ToString(Newtonsoft.Json.Formatting.None));
        BroadcastRoom(Cmd.SIT_TABLE, table.Id + ";" + name + ";" + ServerTable.JoinTypeOf(position));
        if (table.RoundOn && table.Current == position)
            ScheduleBotMove(table);
    }

    private static JObject BotJson(string name)
    {
        return PlayerJson(new Account { Username = name, Avatar = "avrobotSeffaf" }, true);
    }

    /// <summary>
    /// Bots leave when the last human has gone: seat, table, then the room.
    /// </summary>
    private void RemoveBot(ServerTable table, int position)
    {
        string name = table.Seats[position];
        table.Seats[position] = null;
        table.IsBot[position] = false;
        BroadcastRoom(Cmd.SEND_DELETE_USER_FROM_TABLE, table.Id + ";" + name + ";" + ServerTable.JoinTypeOf(position) + ";0");
        BroadcastRoom(Cmd.SEND_DELETE_USER_FROM_TABLE, table.Id + ";" + name + ";7;0");
        BroadcastRoom(Cmd.UPDATE_INSERT_DELETE, "player;" + name);
    }

    /// <summary>
    /// A bot's turn: the starter's first move only discards, otherwise it draws from the pile; it
    /// discards a stone picked at random.
    /// </summary>
    private void ScheduleBotMove(ServerTable table)
    {
        int position = table.Current;
        Schedule(table, BotMoveDelay, () =>
        {
            if (!table.RoundOn || table.Current != position || !table.IsBot[position])
                return;
            List<int> choices = new List<int>(table.Hands[position]);
            int pull = -1;
            if (choices.Count < 15)
            {
                pull = 0;
                choices.Add(table.Pile[table.Pile.Count - 1]);
            }
            int code = choices[random.Next(choices.Count)];
            PlayDiscard(table, position, pull, code);
        });
    }
}
