// Stand-in for the game's room server (not rebuilt): one table of the room, its seats and the match being played at it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

/// <summary>
/// Seats are kept by position (SOUTH 0, EAST 1, NORTH 2, WEST 3; the JoinType is position + 3) and
/// play passes to the next position. The server keeps the hands, the pile and the discards only so
/// that it can play the bots and answer last-info; it does not check moves.
/// </summary>
public sealed class ServerTable
{
    /// <summary>
    /// Positions in the order of the hand blocks of the deal message: SOUTH, NORTH, WEST, EAST
    /// (BoardManager.OnDealHandReceived). Last-info lists the hands in NORTH, SOUTH, WEST, EAST order.
    /// </summary>
    public static readonly int[] DealBlockPositions = { 0, 2, 3, 1 };
    public static readonly int[] LastInfoHandPositions = { 2, 0, 3, 1 };

    public int Id;
    public string Owner;
    public readonly string[] Seats = new string[4];
    public readonly bool[] IsBot = new bool[4];
    /// <summary>
    /// The watchers (JoinType NONE).
    /// </summary>
    public readonly List<string> Listeners = new List<string>();
    /// <summary>
    /// Option key to value, the keys TableData.SetOption knows (1 type, 2 game type, 3 match
    /// length, 4 partner (3 = with partner), 6 silent, 7 indicator, 12 host's rack).
    /// </summary>
    public readonly SortedDictionary<string, int> Options = new SortedDictionary<string, int>();
    public string StandUpRequester;
    /// <summary>
    /// Raised whenever scheduled work for this table (bot moves, the next deal) must be dropped.
    /// </summary>
    public int Generation;

    // The match: from the start announcement until the game-ended message. Announced: the
    // countdown is over and the match-started message went out.
    public bool Started;
    public bool Announced;
    public readonly int[] Scores = new int[4];
    public int Starter = -1;

    // The round (one deal).
    public bool RoundOn;
    public List<int>[] Hands;
    /// <summary>
    /// The draw pile, last element on top (the client pushes the deal's pile fields in order).
    /// </summary>
    public List<int> Pile;
    /// <summary>
    /// Discards by the position that made them; the next position may take the last one.
    /// </summary>
    public List<int>[] Discards;
    public int Indicator;
    public int Current;
    public DateTime TurnStart;
    public bool IndicatorShown;
    public readonly bool[] GoingDouble = new bool[4];

    /// <summary>
    /// A "key=value" option; one whose value is not a number is not kept.
    /// </summary>
    public void SetOption(string keyValue)
    {
        string[] option = keyValue.Split('=');
        int value;
        if (option.Length == 2 && int.TryParse(option[1], out value))
            Options[option[0]] = value;
    }

    public static int JoinTypeOf(int position)
    {
        return position + 3;
    }

    public int MatchLength
    {
        get
        {
            int length;
            return Options.TryGetValue("3", out length) && length > 0 ? length : 11;
        }
    }

    public bool WithPartner
    {
        get
        {
            int partner;
            return Options.TryGetValue("4", out partner) && partner == 3;
        }
    }

    /// <summary>
    /// The okey is one above the indicator in its colour, 13 wrapping to 1.
    /// </summary>
    public int Okey
    {
        get
        {
            int color = (Indicator - 1) / 13;
            int value = (Indicator - 1) % 13 + 1;
            return color * 13 + (value == 13 ? 1 : value + 1);
        }
    }

    public int PositionOf(string username)
    {
        return Array.IndexOf(Seats, username);
    }

    public bool IsFull
    {
        get { return Seats.All(x => x != null); }
    }

    public bool HasHumans
    {
        get { return Enumerable.Range(0, 4).Any(i => Seats[i] != null && !IsBot[i]); }
    }

    public JObject ToJson()
    {
        string gamers = string.Empty;
        for (int i = 0; i < 4; i++)
        {
            if (Seats[i] != null)
                gamers += JoinTypeOf(i) + "=" + Seats[i] + ";";
        }
        string options = string.Empty;
        foreach (KeyValuePair<string, int> option in Options)
        {
            options += option.Key + "=" + option.Value + ";";
        }
        return new JObject
        {
            ["id"] = Id,
            ["host"] = Owner,
            ["gamers"] = gamers,
            ["listeners"] = string.Concat(Listeners.Select(x => x + ";")),
            ["options"] = options,
            ["multiplier"] = 1,
            ["started"] = Started
        };
    }

    public void StartMatch(Random random)
    {
        Started = true;
        for (int i = 0; i < 4; i++)
        {
            Scores[i] = MatchLength;
        }
        Starter = random.Next(4);
    }

    /// <summary>
    /// Shuffles the 106 stones and returns the deal message's fields after the table id: the
    /// starting JoinType, the four hands (the starter's block holds 15), 45 pile stones and 4
    /// indicator candidates; the first candidate that is not 53 is the indicator, the rest go on
    /// the pile after the 45. knownDeal (a test's) replaces the shuffle and the starter.
    /// </summary>
    public List<int> Deal(Random random, List<int> knownDeal = null)
    {
        List<int> stones = new List<int>();
        for (int code = 1; code <= 53; code++)
        {
            stones.Add(code);
            stones.Add(code);
        }
        for (int i = stones.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int swap = stones[i];
            stones[i] = stones[j];
            stones[j] = swap;
        }
        if (knownDeal != null)
        {
            stones = knownDeal.GetRange(1, stones.Count);
            // The position before the starter's (JoinType - 4), as play passes on below.
            Starter = knownDeal[0] % 4;
        }

        Starter = (Starter + 1) % 4;
        List<int> fields = new List<int> { JoinTypeOf(Starter) };
        Hands = new List<int>[4];
        Discards = new List<int>[4];
        int next = 0;
        foreach (int position in DealBlockPositions)
        {
            int count = position == Starter ? 15 : 14;
            Hands[position] = stones.GetRange(next, count);
            Discards[position] = new List<int>();
            fields.AddRange(Hands[position]);
            next += count;
        }
        Pile = stones.GetRange(next, 45);
        fields.AddRange(Pile);
        next += 45;
        Indicator = 0;
        for (int i = next; i < next + 4; i++)
        {
            fields.Add(stones[i]);
            if (Indicator == 0 && stones[i] != 53)
                Indicator = stones[i];
            else
                Pile.Add(stones[i]);
        }

        RoundOn = true;
        Current = Starter;
        TurnStart = DateTime.UtcNow;
        IndicatorShown = false;
        Array.Clear(GoingDouble, 0, 4);
        return fields;
    }

    /// <summary>
    /// A discard by the player to move: pull 0 draws from the pile, 1 takes the previous
    /// position's last discard, -1 (the starter's first move) draws nothing. Play passes on.
    /// </summary>
    public void Discard(int position, int pull, int code)
    {
        List<int> hand = Hands[position];
        if (pull == 0 && Pile.Count > 0)
        {
            hand.Add(Pile[Pile.Count - 1]);
            Pile.RemoveAt(Pile.Count - 1);
        }
        else if (pull == 1)
        {
            List<int> taken = Discards[(position + 3) % 4];
            if (taken.Count > 0)
            {
                hand.Add(taken[taken.Count - 1]);
                taken.RemoveAt(taken.Count - 1);
            }
        }
        hand.Remove(code);
        Discards[position].Add(code);
        Current = (position + 1) % 4;
        TurnStart = DateTime.UtcNow;
    }

    /// <summary>
    /// Showing the indicator, once a round and only while every score is above 1 (as the client
    /// counts it): the others, partner excepted, lose a point each.
    /// </summary>
    public void ShowIndicator(int position)
    {
        if (IndicatorShown || Scores.Any(x => x <= 1))
            return;
        for (int i = 0; i < 4; i++)
        {
            if (i == position || (WithPartner && i == (position + 2) % 4))
                continue;
            if (Scores[i] > 1)
                Scores[i]--;
        }
        IndicatorShown = true;
    }

    /// <summary>
    /// A finish: 2 points, 4 for a pairs finish, doubled when finishing with the okey. Partner
    /// games: the other pair loses; otherwise every other seat, twice for a seat going double.
    /// Returns true when the match is over (a score below 1).
    /// </summary>
    public bool Finish(int position, int code, bool pairsFinish)
    {
        int penalty = pairsFinish ? 4 : 2;
        if (code == Okey)
            penalty *= 2;
        for (int i = 0; i < 4; i++)
        {
            if (i == position)
                continue;
            if (WithPartner)
            {
                if (i != (position + 2) % 4)
                    Scores[i] -= penalty;
            }
            else
            {
                Scores[i] -= penalty * (GoingDouble[i] ? 2 : 1);
            }
        }
        RoundOn = false;
        return Scores.Any(x => x < 1);
    }

    /// <summary>
    /// The comma list BoardManager.GetInfoRequired reads, for the player at position: the hands
    /// (only this player's stones), the pile in two parts, the discards each position may take
    /// (lists for EAST, SOUTH, NORTH, WEST), the indicator, the JoinType to move, a counter, the
    /// scores "N=S=W=E", a command id, the seats going double ("jt|jt" or -1) and the seconds left.
    /// </summary>
    public string LastInfo(int position)
    {
        List<string> list = new List<string>();
        foreach (int handPosition in LastInfoHandPositions)
        {
            if (handPosition == position)
                list.AddRange(Hands[handPosition].Select(x => "" + x));
            list.Add("-1");
        }
        list.AddRange(Pile.Select(x => "" + x));
        list.Add("-1");
        list.Add("-1");
        foreach (int takerPosition in new int[] { 1, 0, 2, 3 })
        {
            list.AddRange(Discards[(takerPosition + 3) % 4].Select(x => "" + x));
            list.Add("-1");
        }
        list.Add("" + Indicator);
        list.Add("" + JoinTypeOf(Current));
        list.Add("0");
        list.Add(Scores[2] + "=" + Scores[0] + "=" + Scores[3] + "=" + Scores[1]);
        list.Add("0");
        List<string> doubles = Enumerable.Range(0, 4).Where(i => GoingDouble[i]).Select(i => "" + JoinTypeOf(i)).ToList();
        list.Add(doubles.Count > 0 ? string.Join("|", doubles) : "-1");
        list.Add("" + Math.Max(0, 40 - (int)(DateTime.UtcNow - TurnStart).TotalSeconds));
        return string.Join(",", list);
    }
}
