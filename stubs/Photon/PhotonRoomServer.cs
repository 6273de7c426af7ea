// Stand-in for Photon's multiplayer server (the master/lobby and game servers PUN talks to): one small
// TCP server on 127.0.0.1 speaking newline-delimited JSON. It keeps rooms per game version, lists
// the visible ones to lobby clients, and relays players joining/leaving, properties and RPCs.
// Property and RPC values are passed through as the client encoded them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace PhotonStandIn
{
	public static class PhotonRoomServer
	{
		class Client
		{
			public TcpClient Tcp;
			public StreamWriter Out;
			public string Version = "";
			public bool InLobby;
			public ServerRoom Room;
			public int Id;
			public string Name = "";
			public JsonObject Props = new JsonObject();
		}

		class ServerRoom
		{
			public string Version, Name;
			public bool Visible, Open;
			public int MaxPlayers;
			public JsonObject Props = new JsonObject();
			public List<string> LobbyProps = new List<string>();
			public List<Client> Players = new List<Client>(); // in join order: [0] is the master client
			public int NextId = 1;
		}

		static readonly object gate = new object();
		static TcpListener listener;
		static readonly List<Client> clients = new List<Client>();
		static readonly List<ServerRoom> rooms = new List<ServerRoom>();

		// port 0 = any free port; returns the port listened on.
		public static int Start(int port)
		{
			lock (gate)
			{
				Stop();
				listener = new TcpListener(IPAddress.Loopback, port);
				listener.Start();
				TcpListener l = listener;
				new Thread(() => Accept(l)) { IsBackground = true, Name = "PhotonRoomServer" }.Start();
				return ((IPEndPoint)l.LocalEndpoint).Port;
			}
		}

		public static void Stop()
		{
			lock (gate)
			{
				if (listener == null)
					return;
				listener.Stop();
				listener = null;
				foreach (Client c in clients)
					c.Tcp.Close();
				clients.Clear();
				rooms.Clear();
			}
		}

		static void Accept(TcpListener l)
		{
			while (true)
			{
				TcpClient tcp;
				try { tcp = l.AcceptTcpClient(); }
				catch (Exception) { return; }
				Client c = new Client { Tcp = tcp };
				c.Out = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
				lock (gate)
				{
					if (listener != l) { tcp.Close(); return; }
					clients.Add(c);
				}
				new Thread(() => Serve(c)) { IsBackground = true, Name = "PhotonRoomServer client" }.Start();
			}
		}

		static void Serve(Client c)
		{
			try
			{
				StreamReader reader = new StreamReader(c.Tcp.GetStream(), Encoding.UTF8);
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					JsonObject msg = JsonNode.Parse(line).AsObject();
					lock (gate)
						Handle(c, msg);
				}
			}
			catch (Exception) { } // closed, or a message it cannot read: the client is dropped
			lock (gate)
			{
				LeaveRoom(c);
				clients.Remove(c);
				c.Tcp.Close();
			}
		}

		static void Handle(Client c, JsonObject msg)
		{
			switch ((string)msg["op"])
			{
				case "hello": // {op, version}: the game version; clients only see rooms of their own version
					c.Version = (string)msg["version"] ?? "";
					Send(c, new JsonObject { ["op"] = "hello" });
					break;
				case "lobby": // join the lobby: answered with "lobby", then the room list
					c.InLobby = true;
					Send(c, new JsonObject { ["op"] = "lobby" });
					SendRoomList(c);
					break;
				case "create": // {op, room (null = server names it), visible, open, maxPlayers, props, lobbyProps, name, playerProps}
				{
					string name = (string)msg["room"];
					if (string.IsNullOrEmpty(name))
						name = Guid.NewGuid().ToString();
					if (c.Room != null || FindRoom(c.Version, name) != null)
					{
						// The failure codes 1 to 5 here are this server's own. Photon's error
						// codes differ: an existing room is 32766, a full one 32765 and a closed
						// one 32764.
						Fail(c, "createFailed", 1, "A room named " + name + " exists");
						break;
					}
					ServerRoom room = new ServerRoom { Version = c.Version, Name = name, Visible = (bool)msg["visible"], Open = (bool)msg["open"], MaxPlayers = (int)msg["maxPlayers"] };
					if (msg["props"] != null)
						room.Props = msg["props"].DeepClone().AsObject();
					foreach (JsonNode key in msg["lobbyProps"]?.AsArray() ?? new JsonArray())
						room.LobbyProps.Add((string)key);
					rooms.Add(room);
					EnterRoom(c, room, msg);
					break;
				}
				case "join": // {op, room, create, name, playerProps}
				{
					string name = (string)msg["room"];
					ServerRoom room = FindRoom(c.Version, name);
					if (c.Room != null)
						Fail(c, "joinFailed", 4, "Already in a room");
					else if (room == null && (bool?)msg["create"] == true)
					{
						room = new ServerRoom { Version = c.Version, Name = name, Visible = true, Open = true };
						rooms.Add(room);
						EnterRoom(c, room, msg);
					}
					else if (room == null)
						Fail(c, "joinFailed", 2, "No room named " + name);
					else if (!room.Open)
						Fail(c, "joinFailed", 3, "Room " + name + " is closed");
					else if (room.MaxPlayers > 0 && room.Players.Count >= room.MaxPlayers)
						Fail(c, "joinFailed", 5, "Room " + name + " is full");
					else
						EnterRoom(c, room, msg);
					break;
				}
				case "leave":
					if (c.Room != null)
					{
						LeaveRoom(c);
						Send(c, new JsonObject { ["op"] = "left" });
					}
					break;
				case "roomProps": // {op, props}: merged into the room; null deletes a key
					if (c.Room != null)
					{
						Merge(c.Room.Props, msg["props"].AsObject());
						SendToOthers(c, new JsonObject { ["op"] = "roomProps", ["props"] = msg["props"].DeepClone() });
						PushRoomLists(c.Version);
					}
					break;
				case "playerProps": // {op, id, name?, props?}
					if (c.Room != null)
					{
						Client target = c.Room.Players.Find(p => p.Id == (int)msg["id"]);
						if (target == null)
							break;
						if (msg["name"] != null)
							target.Name = (string)msg["name"];
						if (msg["props"] != null)
							Merge(target.Props, msg["props"].AsObject());
						SendToOthers(c, msg.DeepClone().AsObject());
					}
					break;
				case "rpc": // {op, method, args}: relayed to the room's other players (the sender runs its own copy)
					if (c.Room != null)
						SendToOthers(c, new JsonObject { ["op"] = "rpc", ["method"] = (string)msg["method"], ["args"] = msg["args"]?.DeepClone(), ["from"] = c.Id });
					break;
			}
		}

		static void EnterRoom(Client c, ServerRoom room, JsonObject msg)
		{
			c.InLobby = false;
			c.Room = room;
			c.Id = room.NextId++;
			c.Name = (string)msg["name"] ?? "";
			c.Props = msg["playerProps"] != null ? msg["playerProps"].DeepClone().AsObject() : new JsonObject();
			foreach (Client other in room.Players)
				Send(other, new JsonObject { ["op"] = "playerJoined", ["player"] = PlayerJson(c) });
			room.Players.Add(c);
			JsonArray players = new JsonArray();
			foreach (Client p in room.Players)
				players.Add(PlayerJson(p));
			Send(c, new JsonObject
			{
				["op"] = "joined", ["you"] = c.Id, ["master"] = room.Players[0].Id,
				["room"] = new JsonObject { ["name"] = room.Name, ["open"] = room.Open, ["maxPlayers"] = room.MaxPlayers, ["props"] = room.Props.DeepClone(), ["players"] = players },
			});
			PushRoomLists(room.Version);
		}

		static void LeaveRoom(Client c)
		{
			ServerRoom room = c.Room;
			if (room == null)
				return;
			c.Room = null;
			room.Players.Remove(c);
			if (room.Players.Count == 0)
				rooms.Remove(room);
			foreach (Client other in room.Players)
				Send(other, new JsonObject { ["op"] = "playerLeft", ["id"] = c.Id, ["master"] = room.Players[0].Id });
			PushRoomLists(room.Version);
		}

		static JsonObject PlayerJson(Client p)
		{
			return new JsonObject { ["id"] = p.Id, ["name"] = p.Name, ["props"] = p.Props.DeepClone() };
		}

		static ServerRoom FindRoom(string version, string name)
		{
			return rooms.Find(r => r.Version == version && r.Name == name);
		}

		static void Merge(JsonObject into, JsonObject props)
		{
			foreach (KeyValuePair<string, JsonNode> kv in props)
			{
				if (kv.Value == null)
					into.Remove(kv.Key);
				else
					into[kv.Key] = kv.Value.DeepClone();
			}
		}

		static void PushRoomLists(string version)
		{
			foreach (Client c in clients)
				if (c.InLobby && c.Version == version)
					SendRoomList(c);
		}

		// {op:"rooms", rooms:[{name, open, maxPlayers, playerCount, props (only the lobby-listed keys)}]}
		static void SendRoomList(Client c)
		{
			JsonArray list = new JsonArray();
			foreach (ServerRoom r in rooms)
			{
				if (r.Version != c.Version || !r.Visible)
					continue;
				JsonObject props = new JsonObject();
				foreach (string key in r.LobbyProps)
					if (r.Props[key] != null)
						props[key] = r.Props[key].DeepClone();
				list.Add(new JsonObject { ["name"] = r.Name, ["open"] = r.Open, ["maxPlayers"] = r.MaxPlayers, ["playerCount"] = r.Players.Count, ["props"] = props });
			}
			Send(c, new JsonObject { ["op"] = "rooms", ["rooms"] = list });
		}

		static void Fail(Client c, string op, int code, string message)
		{
			Send(c, new JsonObject { ["op"] = op, ["code"] = code, ["message"] = message });
		}

		static void SendToOthers(Client c, JsonObject msg)
		{
			foreach (Client other in c.Room.Players)
				if (other != c)
					Send(other, msg);
		}

		static void Send(Client c, JsonObject msg)
		{
			try { c.Out.WriteLine(msg.ToJsonString()); }
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}
	}
}
