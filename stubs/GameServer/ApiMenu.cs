// Stand-in for the game's server: menu calls (heartbeat, mails, ad chest, stamina, ranking, missions,
// extreme unlock) and the shop (gachas, battle points, song packs, billing).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static partial class Api
    {
        static readonly Random random = new Random(71);

        static JsonObject Heartbeat(Request r)
        {
            var a = Auth(r);
            int rank = 1 + S.Accounts.Count(x => x.BattlePoint > a.BattlePoint);
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["ad_chest_id"] = a.AdChestId, ["friends"] = FriendArray(a),
                ["ranking"] = "#" + rank, ["mails"] = MailArray(a), ["player_billing_offers"] = Catalog.BillingOffers(),
                ["friend_events"] = FriendEventArray(a), ["profit_summaries"] = new JsonArray(), ["unread_news_count"] = 0,
            };
        }

        // Takes the mail's attachment and removes the mail.
        static JsonObject CloseMail(Request r)
        {
            var a = Auth(r);
            var mail = a.Mails.Find(m => m.Id == r.Long("mail_id"));
            if (mail == null) throw Fail("No such mail");
            a.Mails.Remove(mail);
            var profits = new JsonArray();
            if (mail.AttachType == "Coin")
            {
                profits.Add(CurrencySummary("coin", a.Coin, a.Coin + mail.AttachInt));
                a.Coin += mail.AttachInt;
            }
            else if (mail.AttachType == "Item" && !a.Items.Contains(mail.AttachInt))
            {
                a.Items.Add(mail.AttachInt);
                profits.Add(ItemSummary(mail.AttachInt));
            }
            else if (mail.AttachType == "Song")
            {
                var p = Progress(a, mail.AttachInt);
                profits.Add(SongSummary(p.SongId, !p.Unlocked));
                p.Unlocked = true;
            }
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["profit_summaries"] = profits, ["mails"] = MailArray(a),
                ["song_progresses"] = ProgressArray(a), ["player_items"] = ItemArray(a),
            };
        }

        // 50 coins for the offered chest (the account's current one when no id arrives); the next chest is offered at once.
        static JsonObject ClaimAdChest(Request r)
        {
            var a = Auth(r);
            long id = r.Long("ad_chest_id");
            if (a.AdChestId == 0 || id != 0 && id != a.AdChestId) throw Fail("No such ad chest");
            var coin = CurrencySummary("coin", a.Coin, a.Coin + 50);
            a.Coin += 50;
            a.AdChestId++;
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["ad_chest_id"] = a.AdChestId, ["arena_ticket"] = TicketJson(a),
                ["song_progresses"] = ProgressArray(a), ["player_items"] = ItemArray(a),
                ["player_collection_event"] = PlayerEventJson(a), ["profit_summaries"] = Arr(coin),
            };
        }

        // Reported, accepted or not (a signed request doesn't say which), the recommendation is no longer sent.
        static JsonObject ReportRecommendation(Request r)
        {
            Auth(r).RecommendationId = 0;
            return new JsonObject();
        }

        static JsonArray Replenish(Account a)
        {
            if (a.Stamina >= a.MaxStamina) throw Fail("Stamina is full");
            var paid = Pay(a, "Diamond", Catalog.ReplenishStaminaPrice);
            int before = a.Stamina;
            a.Stamina = a.MaxStamina;
            a.StaminaTime = Server.Now();
            return Arr(paid, StaminaSummary(a, before));
        }

        static JsonObject ReplenishStamina(Request r)
        {
            var a = Auth(r);
            var profits = Replenish(a);
            return new JsonObject { ["player"] = PlayerJson(a, true), ["profit"] = profits };
        }

        static JsonObject MenuReplenishStamina(Request r)
        {
            var a = Auth(r);
            var profits = Replenish(a);
            return new JsonObject { ["player"] = PlayerJson(a, true), ["profit_summaries"] = profits };
        }

        static JsonObject GetRanking(Request r)
        {
            Auth(r);
            // A signed request carries no count here: the top three the menu's ranking panel shows.
            int count = r.Int("count") > 0 ? r.Int("count") : 3;
            var top = S.Accounts.OrderByDescending(x => x.BattlePoint).Take(count);
            return new JsonObject { ["players"] = new JsonArray(top.Select(x => (JsonNode)PlayerJson(x, false)).ToArray()) };
        }

        // Opens the extreme difficulty of an unlocked song for 20 diamonds.
        static JsonObject UnlockExtreme(Request r)
        {
            var a = Auth(r);
            var p = a.Progress.Find(x => x.SongId == r.Int("song_id") && x.Unlocked);
            if (p == null) throw Fail("The song is locked");
            if (p.ExtremeUnlockPoint >= 3) throw Fail("Already unlocked");
            Pay(a, "Diamond", 20);
            p.ExtremeUnlockPoint = 3;
            return new JsonObject { ["player"] = PlayerJson(a, true), ["progress"] = ProgressJson(p) };
        }

        static MissionState NewMission(Account a)
        {
            var unlocked = a.Progress.Where(p => p.Unlocked).ToList();
            var song = unlocked[random.Next(unlocked.Count)];
            return new MissionState { Id = S.NewId(), SongId = song.SongId, Target = 3, RewardCoin = 100 };
        }

        static JsonObject AbandonMission(Request r)
        {
            var a = Auth(r);
            // The slot stays empty until a mission is drawn into it.
            if (a.Missions.RemoveAll(m => m.Id == r.Long("mission_id")) == 0) throw Fail("No such mission");
            return new JsonObject { ["player"] = PlayerJson(a, true), ["missions"] = MissionArray(a) };
        }

        static JsonObject DrawMission(Request r)
        {
            var a = Auth(r);
            if (a.Missions.Count >= 3) throw new ApiError("MissionFull", "Dialog", "No room for another mission");
            a.Missions.Add(NewMission(a));
            return new JsonObject { ["player"] = PlayerJson(a, true), ["missions"] = MissionArray(a) };
        }

        // One song per draw: a locked song is unlocked, an unlocked one gains an extreme unlock point.
        static void DrawSongs(Account a, int count, JsonArray profits)
        {
            for (int i = 0; i < count; i++)
            {
                var locked = Catalog.Songs.Where(s => !a.Progress.Any(p => p.SongId == s.Id && p.Unlocked)).ToList();
                var song = locked.Count > 0 ? locked[random.Next(locked.Count)] : Catalog.Songs[random.Next(Catalog.Songs.Length)];
                var progress = Progress(a, song.Id);
                if (!progress.Unlocked)
                {
                    progress.Unlocked = true;
                    profits.Add(SongSummary(song.Id, true));
                }
                else
                {
                    int before = progress.ExtremeUnlockPoint;
                    progress.ExtremeUnlockPoint++;
                    profits.Add(SongSummary(song.Id, false));
                    profits.Add(ExtremeUnlockSummary(progress, before));
                }
            }
        }

        static JsonObject Gacha(Request r)
        {
            var a = Auth(r);
            int multiplier = Math.Max(1, r.Int("multiplier"));
            string currency = r.Get("currency", "coin");
            int price = currency == "Coin" ? Catalog.DrawSongPrice : currency == "Diamond" ? 10 : 1;
            var profits = new JsonArray { Pay(a, currency, price * multiplier) };
            DrawSongs(a, multiplier, profits);
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["song_progress"] = ProgressArray(a), ["player_item"] = ItemArray(a), ["profit_summary"] = profits,
                ["recommendation"] = null,
            };
        }

        // The event's prize: its song, then its items, then 100 coins.
        static JsonObject EventGacha(Request r)
        {
            var a = Auth(r);
            if (r.Int("event_id") != Catalog.EventId) throw Fail("No such event");
            int multiplier = Math.Max(1, r.Int("multiplier"));
            string currency = r.Get("coin", "currency");
            int price = currency == "Coin" ? Catalog.EventGachaCostCoin : Catalog.EventGachaCost;
            int collectiblesBefore = a.Collectibles;
            var paid = Pay(a, currency, price * multiplier);
            var profits = new JsonArray { currency == "Collectible" ? CollectibleSummary(collectiblesBefore, a.Collectibles) : paid };
            for (int i = 0; i < multiplier; i++)
            {
                var song = Progress(a, 3);
                if (!song.Unlocked)
                {
                    song.Unlocked = true;
                    profits.Add(SongSummary(3, true));
                }
                else if (!a.Items.Contains(4)) { a.Items.Add(4); profits.Add(ItemSummary(4)); }
                else if (!a.Items.Contains(5)) { a.Items.Add(5); profits.Add(ItemSummary(5)); }
                else { profits.Add(CurrencySummary("coin", a.Coin, a.Coin + 100)); a.Coin += 100; }
            }
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["player_collection_event"] = PlayerEventJson(a), ["song_progress"] = ProgressArray(a),
                ["player_item"] = ItemArray(a), ["profit_summary"] = profits,
            };
        }

        static JsonObject PurchaseBattlePoint(Request r)
        {
            var a = Auth(r);
            var paid = Pay(a, "Coin", Catalog.BattlePointCostCoin);
            int before = a.BattlePoint;
            a.BattlePoint += Catalog.BattlePointAmount;
            return new JsonObject { ["player"] = PlayerJson(a, true), ["profit_summary"] = Arr(paid, CurrencySummary("battlePoint", before, a.BattlePoint)) };
        }

        // Song pack 1: every song, for 30 diamonds.
        static JsonObject PurchaseSongPack(Request r)
        {
            var a = Auth(r);
            if (r.Int("song_pack_id") != 1) throw Fail("No such song pack");
            var profits = new JsonArray { Pay(a, "Diamond", 30) };
            foreach (var s in Catalog.Songs)
            {
                var p = Progress(a, s.Id);
                if (p.Unlocked) continue;
                p.Unlocked = true;
                profits.Add(SongSummary(s.Id, true));
            }
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["song_progress"] = ProgressArray(a), ["player_item"] = ItemArray(a), ["profit"] = profits,
                ["recommendation"] = null,
            };
        }

        // Purchases are never paid here (billing stands in unpaid), so there is nothing to claim or
        // to accept.
        static JsonObject ClaimPurchasedSong(Request r)
        {
            Auth(r);
            throw Fail("No purchase of this song was found");
        }

        static JsonObject SubmitBilling(Request r)
        {
            Auth(r);
            throw Fail("The purchase could not be verified");
        }
    }
}
