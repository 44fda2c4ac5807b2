/*
 * Room holds one room entry from a JSON node, keeping all seven fields as raw strings; Gateway is
 * a plain host and port pair. The parameterless constructor and Copy build rooms without JSON.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class Gateway
{
    public string host
    {
        get;
        set;
    }

    public string port
    {
        get;
        set;
    }
}


public class Room
{
    public Room(JSONNode obj)
    {
        server = (string)obj["server"];
        port = (string)obj["port"];
        roomid = (string)obj["roomid"];
        roomname = (string)obj["roomname"];
        playercount = (string)obj["playercount"];
        multiplier = (string)obj["multiplier"];
        roomtype = (string)obj["roomtype"];
    }

    public Room()
    {

    }

    public string server { get; set; }

    public string port { get; set; }

    public string roomid { get; set; }

    public string roomname { get; set; }

    public string playercount { get; set; }

    public string multiplier { get; set; }

    public string roomtype { get; set; }

    [System.NonSerialized]
    public bool isPlayNowRoom = false;

    public bool isPublic = true;

    public bool IsEmpty
    {
        get
        {
            // Empty when either server or room id is missing; the other fields are not checked.
            return (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(roomid));
        }
    }

    /// <summary>
    /// With withParams false all seven strings are null, so the copy's IsEmpty is true;
    /// isPlayNowRoom and isPublic keep their defaults in either case.
    /// </summary>
    public Room Copy(bool withParams)
    {
        return new Room()
        {
            server = (withParams) ? server : null,
            port = (withParams) ? port : null,
            roomid = (withParams) ? roomid : null,
            roomname = (withParams) ? roomname : null,
            playercount = (withParams) ? playercount : null,
            multiplier = (withParams) ? multiplier : null,
            roomtype = (withParams) ? roomtype : null
        };
    }
}
