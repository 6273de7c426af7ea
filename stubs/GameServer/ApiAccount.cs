// Stand-in for the game's server: start-up, accounts, sign-in, profile and beginner progress.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static partial class Api
    {
        // Hidden keys of the sign-in loaders (the obfuscator's strings read as their ids' digits).
        const string K_LoginId = "249068";
        const string K_Name = "67454";
        const string K_FbString = "249088";
        const string K_Extra = "249256";
        const string K_DisplayId = "251548";
        const string K_TransferCode = "253668";

        static JsonObject Init(Request r)
        {
            var json = new JsonObject
            {
                ["global_config"] = Catalog.GlobalConfig(baseUrl),
                ["texts"] = new JsonArray(),
                ["image_profiles"] = Catalog.ImageProfiles(),
                ["news_config"] = Catalog.NewsConfig(),
                ["current_arena_week"] = Catalog.ArenaWeek(),
                ["collection_events"] = new JsonArray { Catalog.CollectionEvent(baseUrl) },
                ["songs"] = new JsonArray(Catalog.Songs.Select(s => (JsonNode)Catalog.SongMeta(s)).ToArray()),
                ["song_art_profiles"] = new JsonArray(Catalog.Songs.Select(s => (JsonNode)Catalog.ArtProfile(s)).ToArray()),
                ["items"] = new JsonArray(Catalog.Items.Select(i => (JsonNode)Catalog.Item(i)).ToArray()),
                ["download_dialog_hints"] = Catalog.DownloadDialogHints(),
                ["credit_list"] = new JsonArray { "Server:Stand-in" },
                ["profits_summaries"] = new JsonArray(),
            };
            // No account yet (no player id, no session): no player, so the title scene opens its login panel.
            if (r.Int("player_id") == 0 && S.FindAccount(S.Session) == null)
            {
                json["missions"] = new JsonArray();
                json["song_progresses"] = new JsonArray();
                json["player_items"] = new JsonArray();
                json["mails"] = new JsonArray();
                json["beginner_scene_progress_step"] = 0;
                json["player"] = null;
                json["arena_ticket"] = null;
                json["player_collection_event"] = null;
                json["recommendation"] = null;
                return json;
            }
            var a = Auth(r);
            json["arena_ticket"] = TicketJson(a);
            json["player_collection_event"] = PlayerEventJson(a);
            json["missions"] = MissionArray(a);
            json["song_progresses"] = ProgressArray(a);
            json["player_items"] = ItemArray(a);
            json["mails"] = MailArray(a);
            json["beginner_scene_progress_step"] = a.BeginnerStep;
            // The first start of a day greets the player, shown as the menu opens.
            if (a.GreetingDay != Server.Now() / 86400)
            {
                a.GreetingDay = Server.Now() / 86400;
                json["profits_summaries"] = Arr(TextSummary("Welcome back, " + a.Name + "!"));
            }
            // With no stamina left the menu is told to offer a refill; else a Play recommendation waiting to be reported.
            json["recommendation"] = a.Stamina <= 0 ? new JsonObject { ["id"] = S.NewId(), ["type"] = "Time to replenisht" }
                : a.RecommendationId == 0 ? null : new JsonObject
                {
                    ["id"] = a.RecommendationId, ["type"] = "Play", ["parameter1"] = "" + a.RecommendedSong, ["parameter2"] = "" + a.RecommendedDifficulty,
                    ["title" + Catalog.Ml] = "Try this song", ["message" + Catalog.Ml] = Catalog.FindSong(a.RecommendedSong).Name,
                };
            json["player"] = PlayerJson(a, true);
            return json;
        }

        static JsonObject CreateAutoAccount(Request r)
        {
            var a = S.NewAccount("Player");
            S.Session = a.Id;
            return new JsonObject { ["player"] = PlayerJson(a, true) };
        }

        static JsonObject TitleCreateAutoAccount(Request r)
        {
            var a = S.NewAccount(string.IsNullOrEmpty(r.Get("player_name")) ? "Player" : r.Get("player_name"));
            S.Session = a.Id;
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["song_progresses"] = ProgressArray(a),
                ["player_items"] = ItemArray(a), ["missions"] = MissionArray(a),
            };
        }

        // Developer login: the login id is a player's id or display id, the password its transfer code
        // (plain or as an MD5).
        static JsonObject Login(Request r)
        {
            string id = r.Get("loginId"), password = r.Get("passwordMd5") ?? "";
            var a = S.Accounts.Find(x => x.DisplayId == id || x.Id.ToString() == id);
            if (a == null || (password != a.TransferCode && !password.Equals(Catalog.Md5Of(System.Text.Encoding.UTF8.GetBytes(a.TransferCode)), StringComparison.OrdinalIgnoreCase)))
                throw Fail("Wrong login id or password");
            S.Session = a.Id;
            return new JsonObject { ["player"] = PlayerJson(a, true), ["songs"] = ProgressArray(a), ["playerItems"] = ItemArray(a) };
        }

        static JsonObject SignInReply(Account a)
        {
            S.Session = a.Id;
            return new JsonObject { ["data"] = PlayerJson(a, true) };
        }

        static JsonObject LoginWithFacebook(Request r)
        {
            string loginId = r.Get(K_LoginId, "login_id");
            if (string.IsNullOrEmpty(loginId)) throw Fail("No Facebook id");
            var a = S.Accounts.Find(x => x.FacebookId == loginId);
            if (a == null)
            {
                a = S.NewAccount(r.Get(K_Name) ?? "Player");
                a.FacebookId = loginId;
            }
            return SignInReply(a);
        }

        static JsonObject LoginWithGoogle(Request r)
        {
            string loginId = r.Get(K_LoginId);
            if (string.IsNullOrEmpty(loginId)) throw Fail("No Google id");
            var a = S.Accounts.Find(x => x.GoogleId == loginId);
            if (a == null)
            {
                a = S.NewAccount(r.Get(K_Name) ?? "Player");
                a.GoogleId = loginId;
            }
            return SignInReply(a);
        }

        static JsonObject LoginWithTransferCode(Request r)
        {
            // A signed request carries neither: GAME_SERVER_PARAMS's display_id and transfer_code stand in for them.
            var a = S.FindByDisplayId(r.Get(K_DisplayId, "display_id"));
            if (a == null || a.TransferCode != r.Get(K_TransferCode, "transfer_code"))
                throw Fail("Wrong display id or transfer code");
            S.Session = a.Id;
            return new JsonObject { ["player_id"] = a.Id, ["access_token"] = a.AccessToken };
        }

        static JsonObject GetServerIp(Request r)
        {
            return new JsonObject { ["hosts"] = new JsonArray { baseUrl } };
        }

        static JsonObject Logout(Request r)
        {
            Auth(r);
            S.Session = 0;
            return new JsonObject();
        }

        // A new transfer code, shown to the player as a text profit summary.
        static JsonObject RequestTransferCode(Request r)
        {
            var a = Auth(r);
            a.TransferCode = "TC" + a.Id + "-" + S.NewId();
            return new JsonObject { ["profitSummaryArray"] = Arr(TextSummary("ID " + a.DisplayId + " / transfer code " + a.TransferCode)) };
        }

        static JsonObject BindFacebook(Request r)
        {
            var a = Auth(r);
            string id = r.Get("login_id");
            var other = S.Accounts.Find(x => x.FacebookId == id);
            if (string.IsNullOrEmpty(id) || (other != null && other != a))
                throw new ApiError("FacebookAlreadyBound", "Dialog", "This Facebook account is bound to another player");
            a.FacebookId = id;
            return new JsonObject { ["player"] = PlayerJson(a, true) };
        }

        static JsonObject BindGoogle(Request r)
        {
            var a = Auth(r);
            string id = r.Get("login_id");
            var other = S.Accounts.Find(x => x.GoogleId == id);
            if (string.IsNullOrEmpty(id) || (other != null && other != a))
                throw Fail("This Google account is bound to another player");
            a.GoogleId = id;
            return new JsonObject { ["player"] = PlayerJson(a, true) };
        }

        // The player bound to that account, or null (the profile panel then offers to bind it).
        static JsonObject FetchByFacebook(Request r)
        {
            Auth(r);
            var other = S.Accounts.Find(x => x.FacebookId != null && x.FacebookId == r.Get("facebook_id"));
            return new JsonObject { ["player"] = other == null ? null : PlayerJson(other, false) };
        }

        static JsonObject FetchByGoogle(Request r)
        {
            Auth(r);
            var other = S.Accounts.Find(x => x.GoogleId != null && x.GoogleId == r.Get("google_id"));
            return new JsonObject { ["player"] = other == null ? null : PlayerJson(other, false) };
        }

        static void SetCard(Account a, Request r, string avatarKey, string headgearKey, string backgroundKey)
        {
            string name = r.Get("name");
            if (!string.IsNullOrEmpty(name)) a.Name = name;
            int[] ids = { r.Int(avatarKey), r.Int(headgearKey), r.Int(backgroundKey) };
            if (ids[0] != 0) a.CardAvatar = ids[0];
            if (ids[1] != 0) a.CardHeadgear = ids[1];
            if (ids[2] != 0) a.CardBackground = ids[2];
        }

        static JsonObject EditCard(Request r)
        {
            var a = Auth(r);
            if (r.Get("name") == "") throw Fail("The name is empty");
            SetCard(a, r, "card_avatar_template_id", "card_headgear_template_id", "card_background_template_id");
            return new JsonObject { ["player"] = PlayerJson(a, true) };
        }

        // Buys an item with coins (the item's price), keeping the card fields sent with it.
        static JsonObject PurchaseItem(Request r)
        {
            var a = Auth(r);
            var item = Catalog.FindItem(r.Int("item_id"));
            if (item == null || !(bool)item[3]) throw Fail("This item is not for sale");
            if (a.Items.Contains((int)item[0])) throw Fail("Already owned");
            var paid = Pay(a, "Coin", (int)item[2]);
            a.Items.Add((int)item[0]);
            SetCard(a, r, "card_avatar_template_id", "card_headgear_template_id", "card_background_template_id");
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["player_items"] = ItemArray(a), ["profit_summaries"] = Arr(paid, ItemSummary((int)item[0])),
            };
        }

        // "Step N..." steps; from step 96 (the name is reported) the beginner scene counts as done.
        static JsonObject ReportBeginnerStep(Request r)
        {
            var a = Auth(r);
            string digits = new string((r.Get("step") ?? "").Where(char.IsDigit).ToArray());
            int step;
            if (int.TryParse(digits, out step) && a.BeginnerStep < 99999)
                a.BeginnerStep = step >= 96 ? 99999 : Math.Max(a.BeginnerStep, step);
            return new JsonObject();
        }
    }
}
