// Stand-in for the game's server: the API, one handler per loader path, answering in the shape each
// loader's OnJsonLoaded reads. A request it cannot serve gets a failure reply (reason, action and
// message as ApiFailure.ReadJson reads them, and the loader's own flag set to its failure value).
// Every reply also carries "success" (true or false), whatever flag its loader reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static partial class Api
    {
        class Route
        {
            public string Flag;
            public bool SuccessValue;
            public Func<Request, JsonObject> Handler;
        }

        static readonly Dictionary<string, Route> Routes = new Dictionary<string, Route>();

        static void On(string path, string flag, bool successValue, Func<Request, JsonObject> handler)
        {
            Routes[path] = new Route { Flag = flag, SuccessValue = successValue, Handler = handler };
        }

        static GameState S { get { return Server.State; } }

        internal static string baseUrl;

        static Api()
        {
            // Title: start-up and account.
            On("player/init", "success", true, Init);                                   // InitLoader
            On("api/create_auto_account", "success", true, CreateAutoAccount);          // CreateAutoAccountLoader
            On("create_auto_account", "success", true, TitleCreateAutoAccount);         // TitleSceneCreateAutoAccountLoader
            On("api/login", "flashback", true, Login);                                  // LoginLoader
            On("253536", "success", true, LoginWithFacebook);                           // LoginWithFacebookLoader
            On("253578", "success", true, LoginWithGoogle);                             // LoginWithGoogleLoader
            On("253616", "success", true, LoginWithTransferCode);                       // LoginWithTransferCodeLoader
            On("api/get_server_ip", "success", true, GetServerIp);                      // GetServerIpLoader
            // Profile.
            On("api/deviceLogout.php", "success", true, Logout);                        // LogoutLoader
            On("player/request_transfer_code", "result", true, RequestTransferCode);    // RequestTransferCodeLoader
            On("social/bind_player_to_fb", "success", true, BindFacebook);              // BindPlayerToFacebookLoader
            On("social/bind_player_to_google", "success", true, BindGoogle);            // BindPlayerToGoogleLoader
            On("api_fb_login", "ok", true, FetchByFacebook);                            // FetchPlayerByFacebookLoader
            On("get_player_by_google", "is_verified", true, FetchByGoogle);             // FetchPlayerByGoogleLoader
            On("menu_scene/edit_card", "success", true, EditCard);                      // MenuSceneEditCardLoader
            On("menu_scene/purchase_item", "success", true, PurchaseItem);              // MenuScenePurchaseItemLoader
            On("service/report_beginner_scene_progress", "is_game_api_success", true, ReportBeginnerStep); // ReportBeginnerSceneProgressLoader
            // Menu.
            On("service/heartbeat", "success", true, Heartbeat);                        // HeartbeatForMenuSceneLoader
            On("api/close_mail", "success", true, CloseMail);                           // CloseMailLoader
            On("service/claim_ad_chest_reward", "success", true, ClaimAdChest);         // ClaimAdChestRewardLoader
            On("service/replenish_stamina", "is_game_api_success", true, ReplenishStamina); // ReplenishStaminaLoader
            On("menu_scene/replenish_stamina", "success", true, MenuReplenishStamina);  // MenuSceneReplenishSteminaLoader
            On("player/report_recommendation_acceptance", "result", true, ReportRecommendation); // ReportRecommendationAcceptanceLoader
            On("social/get_ranking", "success", true, GetRanking);                      // GetRankingLoader
            On("unlock_extreme_start", "failure", false, UnlockExtreme);                // MenuSceneUnlockExtremeLoader
            On("mission_abandon", "failure", false, AbandonMission);                    // MissionPanelAbandonMissionLoader
            On("mission_draw", "failure", false, DrawMission);                          // MissionPanelDrawMissionLoader
            // Shop.
            On("api/gacha", "success", true, Gacha);                                    // GachaLoader
            On("api/gacha_for_collection_event", "failure", false, EventGacha);         // GachaForCollectionEventLoader
            On("purchase_battle_point/v3", "is_created", true, PurchaseBattlePoint);    // PurchaseBattlePointLoader
            On("purchase_song_pack/v5", "is_created", true, PurchaseSongPack);          // PurchaseSongPackLoader
            On("api/claim_purchased_song", "success", true, ClaimPurchasedSong);        // ClaimPurchasedSongLoader
            On("billings/submit", "success", true, SubmitBilling);                      // SubmitBillingLoader
            // Friends.
            On("social/get_player_name", "success", true, GetPlayerName);               // GetPlayerNameLoader
            On("social/add_friend", "success", true, AddFriend);                        // AddFriendLoader
            On("social/create_friend_event", "success", true, CreateFriendEvent);       // CreateFriendEventLoader
            On("social/answer_friend_event", "success", true, AnswerFriendEvent);       // AnswerFriendEventLoader
            On("social/get_friend_event_status", "success", true, GetFriendEventStatus); // GetFriendEventStatusLoader
            // Arena.
            On("api/v2/players/enter-arena", "ok", true, EnterArena);                   // EnterArenaLoader
            On("menu_scene/purchase_arena_ticket", "success", true, PurchaseTicket);    // MenuScenePurchaseArenaTicketLoader
            On("api/v2/players/extend-arena-ticket", "ok", true, ExtendTicket);         // ExtendArenaTicketLoader
            On("verify_arena_ticket", "success", true, VerifyTicket);                   // VerifyArenaTicketLoader
            On("menu_scene/claim_arena_reward", "success", true, ClaimArenaReward);     // MenuSceneClaimArenaRewardLoader
            On("menu_scene/request_arena_robot", "success", true, RequestArenaRobot);   // MenuSceneRequestArenaRobotLoader
            On("precreate_play/v2", "is_created", true, PrecreatePlay);                 // PrecreatePlayForArenaLoader
            On("service/report_arena_matched", "is_game_api_success", true, Ok);        // ReportArenaMatchedLoader
            // Plays.
            On("plays/create", "success", true, CreatePlay);                            // CreatePlayLoader
            On("plays/start", "success", true, StartPlay);                              // StartPlayLoader
            On("service/report_entered_gameplay_scene", "is_game_api_success", true, ReportEntered); // ReportEnteredGameSceneLoader
            On("submit_play", "success", true, SubmitPlay);                             // SubmitPlayLoader
            On("play/request_verdict", "result", true, RequestVerdict);                 // RequestVerdictLoader
            On("game_scene/submit_play", "success", true, GameSceneSubmitPlay);         // GameSceneSubmitPlayLoader
            On("plays/cancel", "success", true, CancelPlay);                            // CancelPlayLoader
            On("yahoo/api/gameapps/abandon_play", "done", true, AbandonPlay);           // AbandonPlayLoader
            On("238229254", "success", true, RobotIdentity);                            // RobotRequestIdentityLoader
        }

        public static JsonObject Answer(Request request, string serverBaseUrl)
        {
            baseUrl = serverBaseUrl;
            Route route;
            if (!Routes.TryGetValue(request.Path, out route))
                return Failure(null, new ApiError("Unspecified", "Dialog", "Unknown API path: " + request.Path));
            try
            {
                var reply = route.Handler(request);
                reply["success"] = true;
                reply[route.Flag] = route.SuccessValue;
                return reply;
            }
            catch (ApiError e)
            {
                return Failure(route, e);
            }
        }

        static JsonObject Failure(Route route, ApiError e)
        {
            var reply = new JsonObject { ["reason"] = e.Reason, ["action"] = e.Action, ["message" + Catalog.Ml] = e.Message };
            if (route != null)
            {
                reply["success"] = false;
                reply[route.Flag] = !route.SuccessValue;
            }
            else
                foreach (var flag in new[] { "success", "ok", "result", "done", "flashback", "is_verified", "is_created", "is_game_api_success" })
                    reply[flag] = false;
            return reply;
        }

        static ApiError Fail(string message) { return new ApiError("Unspecified", "Dialog", message); }

        // The account the request's player id and access token name (the session account, or the
        // robot for the robot's program, when the request names none), or a SessionExpired failure.
        static Account Auth(Request r)
        {
            int id = r.Int("player_id", "playerId");
            var a = id != 0 ? S.FindAccount(id) : r.Robot ? Robot() : S.FindAccount(S.Session);
            if (a == null || id != 0 && a.AccessToken != r.Get("access_token", "accessToken"))
                throw new ApiError("SessionExpired", "Logout", "Session expired");
            a.LastActive = Server.Now();
            Regen(a);
            return a;
        }

        static void Regen(Account a)
        {
            long now = Server.Now();
            if (a.Stamina >= a.MaxStamina) { a.StaminaTime = now; return; }
            long gained = (now - a.StaminaTime) / Catalog.StaminaInterval;
            if (gained <= 0) return;
            a.Stamina = (int)Math.Min(a.MaxStamina, a.Stamina + gained);
            a.StaminaTime = a.Stamina >= a.MaxStamina ? now : a.StaminaTime + gained * Catalog.StaminaInterval;
        }

        // Takes an amount of a currency ("Coin", "Diamond", "Song token", "Collectible") and returns the
        // currency profit summary; fails when the account has too little.
        static JsonObject Pay(Account a, string currency, int amount)
        {
            string name;
            int before;
            switch (currency)
            {
                case "Coin": name = "coin"; before = a.Coin; break;
                case "Diamond": name = "diamond"; before = a.Diamond; break;
                case "Song token": name = "songToken"; before = a.SongToken; break;
                case "Collectible": name = "collectible"; before = a.Collectibles; break;
                default: throw Fail("Unknown currency: " + currency);
            }
            if (before < amount) throw Fail("Not enough " + currency);
            int after = before - amount;
            switch (name)
            {
                case "coin": a.Coin = after; break;
                case "diamond": a.Diamond = after; break;
                case "songToken": a.SongToken = after; break;
                default: a.Collectibles = after; break;
            }
            return CurrencySummary(name, before, after);
        }

        static JsonObject Ok(Request r)
        {
            Auth(r);
            return new JsonObject();
        }
    }
}
