// Stand-in for Photon PUN (old ~1.2x API, global namespace): PhotonNetwork, the client side of the
// multiplayer service. It talks newline-delimited JSON over TCP to PhotonStandIn.PhotonRoomServer.
// Everything the server sends is handled on the main thread (UnityEngine.Engine.Post), and the
// callbacks reach every active MonoBehaviour through UnityEngine.Engine.Broadcast.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using ExitGames.Client.Photon;
using UnityEngine;

public enum PhotonLogLevel { ErrorsOnly, Informational, Full }

public enum PhotonTargets { All, Others }

public static class PhotonNetwork
{
	class Connection
	{
		public TcpClient Tcp;
		public StreamWriter Out;
	}

	static string serverAddress;
	static Connection conn;
	static bool isConnected, inLobby, busy;
	static RoomInfo[] roomList = new RoomInfo[0];

	// Stand-in side: "host:port" of the room server. Default: env GAME_PHOTON_SERVER, else 127.0.0.1:5056.
	public static string ServerAddress
	{
		get
		{
			if (serverAddress != null)
				return serverAddress;
			string env = Environment.GetEnvironmentVariable("GAME_PHOTON_SERVER");
			return string.IsNullOrEmpty(env) ? "127.0.0.1:5056" : env;
		}
		set { serverAddress = value; }
	}

	public static PhotonLogLevel logLevel { get; set; }

	public static PhotonPlayer player { get; } = new PhotonPlayer(true);

	public static Room room { get; private set; }

	public static bool connected { get { return isConnected; } }

	public static bool isMasterClient { get { return room != null && player.isMasterClient; } }

	// The local player first, then the others in joining order; empty outside a room.
	public static PhotonPlayer[] playerList
	{
		get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); }
	}

	public static RoomInfo[] GetRoomList()
	{
		return roomList;
	}

	// Connects, then joins the lobby by itself: OnConnectedToPhoton, OnJoinedLobby and
	// OnReceivedRoomListUpdate follow. Only clients with the same gameVersion see each other's rooms.
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (conn != null)
			return false;
		string address = ServerAddress;
		int colon = address.LastIndexOf(':');
		Connection c = new Connection { Tcp = new TcpClient() };
		try
		{
			c.Tcp.Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
		}
		catch (SocketException e)
		{
			c.Tcp.Dispose();
			Debug.LogWarning("Photon: cannot connect to " + address + ": " + e.Message);
			Engine.Post(() => Engine.Broadcast("OnFailedToConnectToPhoton"));
			return false;
		}
		c.Out = new StreamWriter(c.Tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
		conn = c;
		Engine.Background(() => Read(c));
		Send(new JsonObject { ["op"] = "hello", ["version"] = gameVersion ?? "" });
		return true;
	}

	public static void Disconnect()
	{
		if (conn == null)
			return;
		conn.Tcp.Close();
		bool wasConnected = isConnected, wasInLobby = inLobby;
		Clear();
		if (wasInLobby)
			Engine.Post(() => Engine.Broadcast("OnLeftLobby"));
		if (wasConnected)
			Engine.Post(() => Engine.Broadcast("OnDisconnectedFromPhoton"));
	}

	public static bool CreateRoom(string roomName)
	{
		return CreateRoom(roomName, true, true, 0, null, null);
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		return CreateRoom(roomName, isVisible, isOpen, maxPlayers, null, null);
	}

	// A null name lets the server pick one. maxPlayers 0 = no limit. Only the propsToListInLobby
	// keys of customRoomProperties show in the lobby's room list.
	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!CanEnterRoom())
			return false;
		JsonArray lobbyProps = new JsonArray();
		foreach (string key in propsToListInLobby ?? new string[0])
			lobbyProps.Add(key);
		JsonObject msg = new JsonObject
		{
			["op"] = "create", ["room"] = roomName, ["visible"] = isVisible, ["open"] = isOpen, ["maxPlayers"] = maxPlayers,
			["props"] = Encode(customRoomProperties ?? new Hashtable()), ["lobbyProps"] = lobbyProps,
		};
		return SendEnter(msg);
	}

	public static bool JoinRoom(string roomName)
	{
		return JoinRoom(roomName, false);
	}

	// Fails with OnPhotonJoinRoomFailed(object[] {code, message}) when the room is missing (and not
	// to be created), closed or full.
	public static bool JoinRoom(string roomName, bool createIfNotExists)
	{
		if (!CanEnterRoom())
			return false;
		return SendEnter(new JsonObject { ["op"] = "join", ["room"] = roomName, ["create"] = createIfNotExists });
	}

	// OnLeftRoom follows, then the client is back in the lobby (OnJoinedLobby, OnReceivedRoomListUpdate).
	public static bool LeaveRoom()
	{
		if (room == null)
		{
			Debug.LogWarning("Photon: LeaveRoom() while not in a room");
			return false;
		}
		Send(new JsonObject { ["op"] = "leave" });
		return true;
	}

	static bool CanEnterRoom()
	{
		if (isConnected && room == null && !busy)
			return true;
		Debug.LogWarning("Photon: can only create or join a room when connected, outside a room and not already joining one");
		return false;
	}

	static bool SendEnter(JsonObject msg)
	{
		msg["name"] = player.name;
		msg["playerProps"] = Encode(player.customProperties);
		busy = true;
		Send(msg);
		return true;
	}

	internal static void SendPlayer(PhotonPlayer p, Hashtable props)
	{
		if (room == null)
			return;
		JsonObject msg = new JsonObject { ["op"] = "playerProps", ["id"] = p.ID, ["name"] = p.name };
		if (props != null)
			msg["props"] = Encode(props);
		Send(msg);
	}

	internal static void SendRoomProperties(Hashtable props)
	{
		Send(new JsonObject { ["op"] = "roomProps", ["props"] = Encode(props) });
	}

	internal static void RPC(string methodName, PhotonTargets target, object[] args)
	{
		if (room == null)
		{
			Debug.LogWarning("Photon: RPC " + methodName + " dropped: not in a room");
			return;
		}
		JsonArray list = new JsonArray();
		foreach (object arg in args)
			list.Add(EncodeValue(arg));
		Send(new JsonObject { ["op"] = "rpc", ["method"] = methodName, ["args"] = list });
		if (target == PhotonTargets.All)
			PhotonView.Deliver(methodName, args);
	}

	static void Send(JsonObject msg)
	{
		if (conn == null)
			return;
		try { conn.Out.WriteLine(msg.ToJsonString()); }
		catch (IOException) { } // the reader notices the lost connection
		catch (ObjectDisposedException) { }
	}

	static void Clear()
	{
		conn = null;
		isConnected = inLobby = busy = false;
		room = null;
		player.ID = -1;
		roomList = new RoomInfo[0];
	}

	// Outside work for as long as the connection is open (so frames keep pace with real time):
	// each line read is handled on the main thread.
	static async Task Read(Connection c)
	{
		try
		{
			StreamReader reader = new StreamReader(c.Tcp.GetStream(), Encoding.UTF8);
			string line;
			while ((line = await reader.ReadLineAsync()) != null)
			{
				JsonObject msg = JsonNode.Parse(line).AsObject();
				Engine.Post(() => Handle(c, msg));
			}
		}
		catch (Exception) { } // closed by Disconnect, or lost
		Engine.Post(() => Lost(c));
	}

	static void Lost(Connection c)
	{
		if (c != conn)
			return;
		c.Tcp.Close();
		bool wasConnected = isConnected, wasInLobby = inLobby;
		Clear();
		if (wasInLobby)
			Engine.Broadcast("OnLeftLobby");
		Engine.Broadcast(wasConnected ? "OnDisconnectedFromPhoton" : "OnFailedToConnectToPhoton");
	}

	static void Handle(Connection c, JsonObject msg)
	{
		if (c != conn)
			return;
		switch ((string)msg["op"])
		{
			case "hello":
				isConnected = true;
				Engine.Broadcast("OnConnectedToPhoton");
				Send(new JsonObject { ["op"] = "lobby" });
				break;
			case "lobby":
				inLobby = true;
				Engine.Broadcast("OnJoinedLobby");
				break;
			case "rooms":
			{
				List<RoomInfo> list = new List<RoomInfo>();
				foreach (JsonNode r in msg["rooms"].AsArray())
					list.Add(new RoomInfo((string)r["name"], Decode(r["props"].AsObject()), (int)r["maxPlayers"], (int)r["playerCount"], (bool)r["open"]));
				roomList = list.ToArray();
				Engine.Broadcast("OnReceivedRoomListUpdate");
				break;
			}
			case "joined":
			{
				busy = false;
				JsonObject r = msg["room"].AsObject();
				player.ID = (int)msg["you"];
				Room joined = new Room((string)r["name"], Decode(r["props"].AsObject()), (int)r["maxPlayers"], (bool)r["open"]);
				joined.masterId = (int)msg["master"];
				joined.players.Add(player);
				foreach (JsonNode p in r["players"].AsArray())
					if ((int)p["id"] != player.ID)
						joined.players.Add(ReadPlayer(p));
				room = joined;
				if (inLobby)
				{
					inLobby = false;
					Engine.Broadcast("OnLeftLobby");
				}
				Engine.Broadcast("OnJoinedRoom");
				break;
			}
			case "createFailed":
				busy = false;
				Engine.Broadcast("OnPhotonCreateRoomFailed", new object[] { new object[] { (int)msg["code"], (string)msg["message"] } });
				break;
			case "joinFailed":
				busy = false;
				Engine.Broadcast("OnPhotonJoinRoomFailed", new object[] { new object[] { (int)msg["code"], (string)msg["message"] } });
				break;
			case "left":
				room = null;
				player.ID = -1;
				Engine.Broadcast("OnLeftRoom");
				Send(new JsonObject { ["op"] = "lobby" });
				break;
			case "playerJoined":
			{
				if (room == null)
					break;
				PhotonPlayer p = ReadPlayer(msg["player"]);
				room.players.Add(p);
				Engine.Broadcast("OnPhotonPlayerConnected", p);
				break;
			}
			case "playerLeft":
			{
				PhotonPlayer p = room == null ? null : room.Find((int)msg["id"]);
				if (p == null)
					break;
				room.players.Remove(p);
				room.masterId = (int)msg["master"];
				Engine.Broadcast("OnPhotonPlayerDisconnected", p);
				break;
			}
			case "roomProps":
				if (room != null)
					Merge(room.customProperties, Decode(msg["props"].AsObject()));
				break;
			case "playerProps":
			{
				PhotonPlayer p = room == null ? null : room.Find((int)msg["id"]);
				if (p == null)
					break;
				if (msg["name"] != null)
					p.SetNameLocally((string)msg["name"]);
				if (msg["props"] != null)
					Merge(p.customProperties, Decode(msg["props"].AsObject()));
				break;
			}
			case "rpc":
			{
				if (room == null)
					break;
				JsonArray list = msg["args"].AsArray();
				object[] args = new object[list.Count];
				for (int i = 0; i < args.Length; i++)
					args[i] = DecodeValue(list[i]);
				PhotonView.Deliver((string)msg["method"], args);
				break;
			}
		}
	}

	static PhotonPlayer ReadPlayer(JsonNode p)
	{
		PhotonPlayer player = new PhotonPlayer(false) { ID = (int)p["id"] };
		player.SetNameLocally((string)p["name"]);
		Merge(player.customProperties, Decode(p["props"].AsObject()));
		return player;
	}

	// Photon's rule for setting properties: the given keys are set, a null value removes its key.
	internal static void Merge(Hashtable into, Hashtable props)
	{
		foreach (object key in new List<object>(props.Keys))
		{
			if (props[key] == null)
				into.Remove(key);
			else
				into[key] = props[key];
		}
	}

	// Wire values: strings and bools as JSON; numbers tagged with their type so they come back the
	// same ({"i":int}, {"l":long}, {"f":float}, {"d":double}); anything else is sent as its string.
	static JsonObject Encode(Hashtable table)
	{
		JsonObject o = new JsonObject();
		foreach (KeyValuePair<object, object> kv in table)
			o[kv.Key.ToString()] = EncodeValue(kv.Value);
		return o;
	}

	static Hashtable Decode(JsonObject o)
	{
		Hashtable table = new Hashtable();
		foreach (KeyValuePair<string, JsonNode> kv in o)
			table[kv.Key] = DecodeValue(kv.Value);
		return table;
	}

	static JsonNode EncodeValue(object v)
	{
		if (v == null) return null;
		if (v is string s) return JsonValue.Create(s);
		if (v is bool b) return JsonValue.Create(b);
		if (v is int i) return new JsonObject { ["i"] = i };
		if (v is long l) return new JsonObject { ["l"] = l };
		if (v is float f) return new JsonObject { ["f"] = f };
		if (v is double d) return new JsonObject { ["d"] = d };
		return JsonValue.Create(v.ToString());
	}

	static object DecodeValue(JsonNode n)
	{
		if (n == null) return null;
		if (n is JsonObject o)
		{
			if (o["i"] != null) return (int)o["i"];
			if (o["l"] != null) return (long)o["l"];
			if (o["f"] != null) return (float)o["f"];
			return (double)o["d"];
		}
		JsonValue v = n.AsValue();
		bool b;
		if (v.TryGetValue(out b)) return b;
		return (string)v;
	}
}
