// Stand-in for the game's server: friends, friend events (challenges) and the arena.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static partial class Api
    {
        static Account ByDisplayId(Request r)
        {
            var other = S.FindByDisplayId(r.Get("friend_display_id"));
            if (other == null) throw Fail("No player has this ID");
            return other;
        }

        static JsonObject GetPlayerName(Request r)
        {
            Auth(r);
            return new JsonObject { ["name"] = ByDisplayId(r).Name };
        }

        // "add_friend"/"request"/"141118" ask (or accept a request already made by the other player),
        // "accept" accepts a pending request, "reject" refuses a request or removes a friend.
        static JsonObject AddFriend(Request r)
        {
            var a = Auth(r);
            var other = ByDisplayId(r);
            if (other == a) throw Fail("This is your own ID");
            string mine, theirs;
            a.Friends.TryGetValue(other.Id, out mine);
            other.Friends.TryGetValue(a.Id, out theirs);
            switch (r.Get("action"))
            {
                case "add_friend":
                case "request":
                case "141118": // MenuSceneIntentManager's action, a hidden string
                case "accept":
                    if (mine == "Pending" || mine == "Friend")
                    {
                        a.Friends[other.Id] = "Friend";
                        other.Friends[a.Id] = "Friend";
                    }
                    else if (r.Get("action") == "accept")
                        throw Fail("There is no request to accept");
                    else
                    {
                        a.Friends[other.Id] = "Added";
                        other.Friends[a.Id] = "Pending";
                    }
                    break;
                case "reject":
                    a.Friends.Remove(other.Id);
                    other.Friends.Remove(a.Id);
                    break;
                default:
                    throw Fail("Unknown action: " + r.Get("action"));
            }
            return new JsonObject { ["friends"] = FriendArray(a), ["friend_events"] = FriendEventArray(a) };
        }

        static JsonObject CreateFriendEvent(Request r)
        {
            var a = Auth(r);
            var other = ByDisplayId(r);
            string status;
            if (!a.Friends.TryGetValue(other.Id, out status) || status != "Friend") throw Fail("Not a friend");
            var e = new FriendEventState
            {
                Id = S.NewId(), From = a.Id, To = other.Id, Type = r.Get("type"), Params = r.Get("params") ?? "", Created = Server.Now(),
            };
            S.FriendEvents.Add(e);
            return new JsonObject { ["friend_event_id"] = e.Id, ["friends"] = FriendArray(a), ["friend_events"] = FriendEventArray(a) };
        }

        // Status read by RepeativeGetFriendEventStatusApiCaller: 0 waiting, 1 accepted, 2 joined,
        // -1 rejected (or the joiner left), -2 cancelled by the host, -9 expired.
        static JsonObject AnswerFriendEvent(Request r)
        {
            var a = Auth(r);
            var e = S.FriendEvents.Find(x => x.Id == r.Long("friend_event_id") && (x.From == a.Id || x.To == a.Id));
            if (e == null) throw Fail("No such friend event");
            switch (r.Get("action"))
            {
                case "ACCEPT": e.Status = 1; break;
                case "REJECT": case "1": e.Status = -1; break;
                case "2": e.Status = 2; break;
                case "3": e.Status = -2; break;
                default: throw Fail("Unknown action: " + r.Get("action"));
            }
            return new JsonObject { ["friends"] = FriendArray(a), ["friend_events"] = FriendEventArray(a) };
        }

        static JsonObject GetFriendEventStatus(Request r)
        {
            var a = Auth(r);
            var e = S.FriendEvents.Find(x => x.Id == r.Long("friend_event_id") && (x.From == a.Id || x.To == a.Id));
            if (e == null) throw Fail("No such friend event");
            if (e.Status == 0 && Server.Now() - e.Created >= FriendEventLifetime) e.Status = -9;
            return new JsonObject { ["status"] = e.Status };
        }

        // ---- arena ----

        static JsonObject EnterArena(Request r)
        {
            var a = Auth(r);
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["current_arena_week"] = Catalog.ArenaWeek(), ["arena_ticket"] = TicketJson(a),
                ["mails"] = MailArray(a), ["profits"] = new JsonArray(),
            };
        }

        static JsonObject PurchaseTicket(Request r)
        {
            var a = Auth(r);
            if (r.Int("arena_week_id") != Catalog.ArenaWeekId) throw Fail("This arena week is over");
            if (a.Ticket != null) throw Fail("You already have a ticket");
            Pay(a, "Coin", Catalog.TicketPrice);
            a.Ticket = new ArenaTicketState { Id = (int)S.NewId(), Life = 3 };
            return new JsonObject { ["player"] = PlayerJson(a, true), ["arena_ticket"] = TicketJson(a) };
        }

        // The account's ticket; id 0 (a signed request carries none) names the current one.
        static ArenaTicketState Ticket(Account a, int id)
        {
            if (a.Ticket == null || id != 0 && a.Ticket.Id != id) throw Fail("No such arena ticket");
            return a.Ticket;
        }

        static JsonObject ExtendTicket(Request r)
        {
            var a = Auth(r);
            var t = Ticket(a, r.Int("arena_ticket_id"));
            var paid = Pay(a, "Coin", Catalog.ExtendCost);
            t.Life += Catalog.ExtendLife;
            return new JsonObject { ["player"] = PlayerJson(a, true), ["arena_ticket"] = TicketJson(a), ["profits"] = Arr(paid), ["recommendation"] = null };
        }

        // The client's wins and lives must be the server's.
        static JsonObject VerifyTicket(Request r)
        {
            var a = Auth(r);
            var t = Ticket(a, r.Int("ticket_id"));
            if (t.Win != r.Int("win") || t.Life != r.Int("life"))
                throw new ApiError("OutOfSync", "Reload", "The arena ticket is out of sync");
            return new JsonObject();
        }

        // Rewards of every reward step reached, then the ticket is used up.
        static JsonObject ClaimArenaReward(Request r)
        {
            var a = Auth(r);
            var t = Ticket(a, r.Int("arena_ticket_id"));
            var profits = new JsonArray();
            for (int i = 0; i < 3; i++)
            {
                if (t.Win < Catalog.RewardWins[i]) continue;
                int id = Catalog.RewardIds[i];
                if (Catalog.RewardTypes[i] == "Coin") { profits.Add(CurrencySummary("coin", a.Coin, a.Coin + id)); a.Coin += id; }
                else if (Catalog.RewardTypes[i] == "Item" && !a.Items.Contains(id)) { a.Items.Add(id); profits.Add(ItemSummary(id)); }
                else if (Catalog.RewardTypes[i] == "Song") { var p = Progress(a, id); profits.Add(SongSummary(id, !p.Unlocked)); p.Unlocked = true; }
            }
            a.Ticket = null;
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["arena_ticket"] = null, ["song_progresses"] = ProgressArray(a), ["player_items"] = ItemArray(a),
                ["profit_summary"] = profits,
            };
        }

        static Account Robot() { return S.FindAccount(1001); }

        static JsonObject RequestArenaRobot(Request r)
        {
            Auth(r);
            if (r.Int("arena_id") != Catalog.ArenaWeekId) throw Fail("This arena week is over");
            return new JsonObject { ["robot"] = PlayerJson(Robot(), false) };
        }

        // A play made ahead for an arena match; CreatePlay with the same match token finds it.
        static JsonObject PrecreatePlay(Request r)
        {
            var a = Auth(r);
            Ticket(a, r.Int("arena_ticket_id"));
            NewPlay(a, r.Int("song_id"), r.Int("difficulty"), "arena", false, r.Bool("is_multiplayer"), r.Get("multiplayer_match_token"), 0);
            return new JsonObject();
        }

        // The robot account, its arena ticket (if any) and plays to mimic: its own submitted plays, and
        // for every song and difficulty one made up at the robot's percentage, with a footprint that
        // climbs to it once a second ("time\x12percentage\n" lines, then "\x13", a signature, "\x15").
        static JsonObject RobotIdentity(Request r)
        {
            var robot = Robot();
            var plays = new JsonArray(S.Plays.Where(p => p.PlayerId == robot.Id && p.Submitted).Select(p => (JsonNode)PlayJson(p)).ToArray());
            foreach (var s in Catalog.Songs)
                for (int d = 0; d < 4; d++)
                {
                    int notes = 8 + 4 * d;
                    float percentage = RobotPercentage(s.Id, d);
                    var p = new PlayState { Id = 0, PlayerId = robot.Id, SongId = s.Id, Difficulty = d, GameMode = "casual", MaxScore = notes * 100 };
                    p.Score = p.MaxScore * percentage / 100f;
                    p.Perfect = (int)(notes * percentage / 100f);
                    p.Miss = notes - p.Perfect;
                    p.Combo = p.Perfect;
                    var footprint = new System.Text.StringBuilder();
                    float end = 2f + notes * 0.5f;
                    for (float t = 2f; t < end; t += 1f)
                        footprint.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2}\x12{1:F3}\n", t, percentage * (t - 2f) / (end - 2f)));
                    p.Footprint = footprint + "\x13" + "0" + "\x15";
                    plays.Add(PlayJson(p));
                }
            return new JsonObject
            {
                ["player_json"] = PlayerJson(robot, true), ["arena_ticket_id"] = robot.Ticket == null ? 0 : robot.Ticket.Id, ["play_jsons"] = plays,
            };
        }

        // The percentage a robot opponent reaches on a song and difficulty (60 to 89).
        public static float RobotPercentage(int songId, int difficulty) { return 60 + (songId * 13 + difficulty * 7) % 30; }
    }
}
