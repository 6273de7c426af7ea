// Test support: the other player, a plain client of the Photon room server stand-in speaking its wire
// messages (one PhotonNetwork per process, so the game's own client is the test's player).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

public sealed class OtherPlayer : IDisposable
{
	readonly TcpClient tcp = new TcpClient();
	readonly StreamWriter writer;
	public readonly List<JsonObject> Got = new List<JsonObject>();
	readonly ConcurrentQueue<JsonObject> inbox = new ConcurrentQueue<JsonObject>();

	public OtherPlayer()
	{
		string[] address = PhotonNetwork.ServerAddress.Split(':');
		tcp.Connect(address[0], int.Parse(address[1]));
		writer = new StreamWriter(tcp.GetStream()) { NewLine = "\n", AutoFlush = true };
		var reader = new StreamReader(tcp.GetStream());
		new Thread(() =>
		{
			try { string line; while ((line = reader.ReadLine()) != null) inbox.Enqueue(JsonNode.Parse(line).AsObject()); }
			catch (Exception) { }
		}) { IsBackground = true }.Start();
		Send(new JsonObject { ["op"] = "hello", ["version"] = GlobalVariables.apiHost });
	}

	/// A player's room properties as the game sets them.
	public static JsonObject Human(string id = "1000") => new JsonObject { ["pId"] = id, ["l"] = "5", ["iconTemplateId"] = "", ["caId"] = "1", ["hgId"] = "2", ["cardBackgroundTemplateId"] = "3" };

	/// What a match's signed plays/create would carry (the server can't see it): a match against 1002, token 4242.
	public static void MatchParams(GameServer.GameState s)
	{
		s.MissingParams["is_multiplayer"] = "1";
		s.MissingParams["multiplayer_match_token"] = "4242";
		s.MissingParams["opponent_player_id"] = "1002";
	}

	public void Send(JsonObject msg) { writer.WriteLine(msg.ToJsonString()); }

	public void Rpc(string method, params string[] args)
	{
		Send(new JsonObject { ["op"] = "rpc", ["method"] = method, ["args"] = new JsonArray(args.Select(a => (JsonNode)a).ToArray()) });
	}

	/// Opens a 2-seat room listing these properties, as the menu's CreateRoom does.
	public void CreateRoom(string name, JsonObject props, JsonObject playerProps)
	{
		Send(new JsonObject
		{
			["op"] = "create", ["room"] = name, ["visible"] = true, ["open"] = true, ["maxPlayers"] = 2, ["props"] = props,
			["lobbyProps"] = new JsonArray(props.Select(p => (JsonNode)p.Key).ToArray()), ["name"] = "Human", ["playerProps"] = playerProps,
		});
		Await(m => (string)m["op"] == "joined");
	}

	/// Joins that room by name (as the seed's Friend, 1002, unless given other properties).
	public void Join(string room, JsonObject playerProps = null)
	{
		Send(new JsonObject { ["op"] = "join", ["room"] = room, ["name"] = "Human", ["playerProps"] = playerProps ?? Human("1002") });
	}

	/// Runs frames until a message that fits arrives (in real time: the server answers in it).
	public JsonObject Await(Func<JsonObject, bool> fits, float seconds = 10f)
	{
		JsonObject found = null, m;
		for (var until = DateTime.UtcNow.AddSeconds(seconds); found == null && DateTime.UtcNow < until; Thread.Sleep(5))
		{
			Engine.Frame();
			while (inbox.TryDequeue(out m)) Got.Add(m);
			found = Got.FirstOrDefault(fits);
		}
		Assert.NotNull(found);
		Got.Remove(found);
		return found;
	}

	public JsonObject AwaitRpc(string method) { return Await(m => (string)m["op"] == "rpc" && (string)m["method"] == method); }

	public void Dispose() { tcp.Close(); }
}
