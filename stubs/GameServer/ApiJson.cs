// Stand-in for the game's server: the model JSON it sends, with the keys the game's models read
// (Player, PlayerSongProgress, PlayerItem, Mission, Mail, ArenaTicket, PlayerCollectionEvent, Friend,
// FriendEvent, Play, Verdict and the ProfitSummary types). An object a loader reads with .AsObject
// that does not exist (no arena ticket, no recommendation) is sent as JSON null.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static partial class Api
    {
        static JsonObject PlayerJson(Account a, bool own)
        {
            int level = a.Level;
            var json = new JsonObject
            {
                ["id"] = a.Id, ["player_id"] = a.Id, ["display_id"] = a.DisplayId, ["name"] = a.Name,
                ["level"] = level, ["player_level"] = level, ["exp"] = a.Exp,
                ["exp_limit"] = new JsonObject { ["level"] = level * 100, ["level_base"] = (level - 1) * 100 },
                ["coin"] = a.Coin, ["diamond"] = a.Diamond, ["song_token"] = a.SongToken, ["battle_point"] = a.BattlePoint,
                ["stamina"] = a.Stamina, ["max_stamina"] = a.MaxStamina,
                ["unlimited_stamina"] = new JsonObject { ["until"] = 0, ["charge"] = a.Stamina >= a.MaxStamina ? 0 : Server.Now() - a.StaminaTime },
                ["badge"] = "", ["card_avatar_file_id"] = a.CardAvatar, ["card_headgear_file_id"] = a.CardHeadgear,
                ["card_background_file_id"] = a.CardBackground, ["friend_limit"] = 50,
            };
            if (own)
            {
                json["access_token"] = a.AccessToken;
                json["accessToken"] = a.AccessToken;
                json["platform_links"] = new JsonObject { ["facebook"] = a.FacebookId != null, ["google"] = a.GoogleId != null, ["google_id"] = a.GoogleId ?? "" };
                json["bindings"] = new JsonObject { ["player_bound_to_facebook"] = a.FacebookId != null, ["player_bound_to_google"] = a.GoogleId != null };
                json["oauth_status"] = new JsonObject { ["facebook"] = a.FacebookId != null, ["google"] = a.GoogleId != null };
            }
            return json;
        }

        static SongProgress Progress(Account a, int songId)
        {
            var p = a.Progress.Find(x => x.SongId == songId);
            if (p == null)
            {
                p = new SongProgress { Id = S.NewId(), SongId = songId };
                a.Progress.Add(p);
            }
            return p;
        }

        static JsonObject ProgressJson(SongProgress p)
        {
            var json = new JsonObject { ["id"] = p.Id, ["songId"] = p.SongId, ["unlocked"] = p.Unlocked ? 1 : 0, ["extremeUnlockPoint"] = p.ExtremeUnlockPoint };
            string[] d = { "Normal", "Hard", "Ext", "Extreme" };
            for (int i = 0; i < 4; i++)
            {
                json["hiscore" + d[i]] = p.Hiscores[i];
                json["maxCombo" + d[i]] = p.MaxCombos[i];
                json["fullCombo" + d[i]] = p.FullCombos[i] ? 1 : 0;
                json["bestPercentage" + d[i]] = p.Percentages[i];
            }
            return json;
        }

        // One entry for every song, locked ones too (callers index songProgresses by any song id).
        static JsonArray ProgressArray(Account a)
        {
            return new JsonArray(Catalog.Songs.Select(s => (JsonNode)ProgressJson(Progress(a, s.Id))).ToArray());
        }

        static JsonArray ItemArray(Account a)
        {
            return new JsonArray(a.Items.Select(i => (JsonNode)new JsonObject { ["item_id"] = i, ["unlocked"] = 1 }).ToArray());
        }

        static JsonArray MissionArray(Account a)
        {
            return new JsonArray(a.Missions.Select(m => (JsonNode)new JsonObject
            {
                ["id"] = m.Id, ["player_id"] = a.Id, ["type"] = "PlaySong", ["song_id"] = m.SongId, ["difficulty"] = m.Difficulty,
                ["parameter_kids"] = 0, ["parameter_movement"] = 0, ["parameter_joint"] = 0,
                ["target"] = m.Target, ["progress"] = m.Progress, ["reward_coin"] = m.RewardCoin,
                ["mission_text-en" + Catalog.Ml] = "Play " + Catalog.FindSong(m.SongId).Name + " " + m.Target + " times",
            }).ToArray());
        }

        static JsonArray MailArray(Account a)
        {
            return new JsonArray(a.Mails.Select(m => (JsonNode)new JsonObject
            {
                ["id"] = m.Id.ToString(), ["detail"] = m.Detail,
                ["attach_type0"] = m.AttachType ?? "None", ["attach_int0"] = m.AttachInt, ["attach_int0_attach"] = 0,
                ["attach_type1"] = "None", ["attach_int1"] = 0, ["attach_int1_attach"] = 0,
            }).ToArray());
        }

        static JsonObject TicketJson(Account a)
        {
            var t = a.Ticket;
            if (t == null) return null;
            return new JsonObject
            {
                ["arena_tournament_id"] = t.Id, ["win"] = t.Win, ["max_win"] = t.MaxWin, ["life"] = t.Life, ["max_life"] = t.MaxLife,
                ["week"] = Catalog.ArenaWeek(),
            };
        }

        static JsonObject PlayerEventJson(Account a)
        {
            return new JsonObject { ["collection_event_id"] = Catalog.EventId, ["collectible_count"] = a.Collectibles, ["collection_boosted"] = 0 };
        }

        static JsonArray FriendArray(Account me)
        {
            var list = new JsonArray();
            foreach (var kv in me.Friends)
            {
                var f = S.FindAccount(kv.Key);
                if (f == null) continue;
                list.Add(new JsonObject
                {
                    ["playerId"] = f.Id, ["displayId"] = f.DisplayId, ["name"] = f.Name, ["level"] = f.Level, ["status"] = kv.Value,
                    ["cardAvatarTemplateId"] = f.CardAvatar, ["cardHeadgearTemplateId"] = f.CardHeadgear, ["cardBackgroundTemplateId"] = f.CardBackground,
                    ["badge"] = "", ["timeSinceLastActivity"] = Server.Now() - f.LastActive,
                    ["isOnline"] = Server.Now() - f.LastActive < 120 ? 1 : 0,
                });
            }
            return list;
        }

        const int FriendEventLifetime = 120;

        // Friend events sent to this player that are still waiting for an answer.
        static JsonArray FriendEventArray(Account me)
        {
            var list = new JsonArray();
            foreach (var e in S.FriendEvents)
            {
                long remaining = e.Created + FriendEventLifetime - Server.Now();
                if (e.To != me.Id || e.Status != 0 || remaining <= 0) continue;
                var from = S.FindAccount(e.From);
                list.Add(new JsonObject
                {
                    ["id"] = e.Id, ["from"] = e.From, ["to"] = e.To, ["friendName"] = from == null ? "" : from.Name,
                    ["remainingTime"] = remaining, ["type"] = e.Type, ["paramString"] = e.Params,
                });
            }
            return list;
        }

        static JsonObject PlayJson(PlayState p)
        {
            return new JsonObject
            {
                // The keys Strings gives Play.ReadJson (_id, _songId, _gameMode, _difficulty, _randomMode, _score).
                ["id"] = p.Id, ["song-id"] = p.SongId, ["game-mode"] = p.GameMode, ["difficulty"] = p.Difficulty,
                ["random-mode"] = p.Random ? 1 : 0, ["score"] = p.Score,
                // MenuSceneMatchPanel.OnStartPlaySuccess reads the chart's difficulty from "song_".
                ["song_"] = p.Difficulty,
                ["percentage"] = Percentage(p), ["perfect-count"] = p.Perfect, ["great-count"] = p.Great, ["good-count"] = p.Good,
                ["miss-count"] = p.Miss, ["max-combo"] = p.Combo, ["match-token"] = MatchTokenNumber(p.MatchToken), ["is-new-record"] = 0,
                ["collection-event-id"] = p.Collection ? Catalog.EventId : 0, ["allocated-collectible-count"] = p.Collection ? 5 : 0,
                ["collected-collectible-count"] = p.Collected, ["footprint"] = p.Footprint ?? "", ["max-score"] = p.MaxScore,
            };
        }

        static long MatchTokenNumber(string token)
        {
            long v;
            return long.TryParse(token, out v) ? v : 0;
        }

        static float Percentage(PlayState p) { return p.MaxScore > 0 ? p.Score / p.MaxScore * 100f : 0f; }

        // ---- profit summaries ----

        static JsonObject CurrencySummary(string currency, int initial, int final)
        {
            return new JsonObject { ["type"] = "Currency", ["currency"] = currency, ["initial"] = initial, ["final"] = final };
        }

        static JsonObject ExpSummary(Account a, int expBefore)
        {
            int levelBefore = 1 + expBefore / 100;
            return new JsonObject
            {
                ["type"] = "Exp", ["expInitial"] = expBefore, ["expFinal"] = a.Exp, ["levelInitial"] = levelBefore, ["levelFinal"] = a.Level,
                ["currentLevelExpInitial"] = (levelBefore - 1) * 100, ["currentLevelExpFinal"] = (a.Level - 1) * 100,
                ["nextLevelExpInitial"] = levelBefore * 100, ["nextLevelExpFinal"] = a.Level * 100,
                ["levelInfos"] = new JsonArray(Enumerable.Range(levelBefore, a.Level - levelBefore + 1).Select(l => (JsonNode)new JsonObject
                {
                    ["level"] = l, ["exp_for_current_level"] = (l - 1) * 100, ["exp_for_next_level"] = l * 100,
                }).ToArray()),
            };
        }

        static JsonObject SongSummary(int songId, bool isNew)
        {
            return new JsonObject { ["type"] = "Song", ["songId"] = songId, ["isNew"] = isNew };
        }

        static JsonObject ItemSummary(int itemId) { return new JsonObject { ["type"] = "Item", ["itemId"] = itemId }; }

        static JsonObject TextSummary(string text) { return new JsonObject { ["type"] = "Text", ["text" + Catalog.Ml] = text }; }

        static JsonObject StaminaSummary(Account a, int before)
        {
            return new JsonObject { ["type"] = "Stamina", ["maxStamina"] = a.MaxStamina, ["stamina"] = before, ["staminaFinal"] = a.Stamina };
        }

        static JsonObject CollectibleSummary(int before, int after)
        {
            return new JsonObject { ["type"] = "Collectible", ["eventId"] = Catalog.EventId, ["countInitial"] = before, ["countFinal"] = after };
        }

        static JsonObject MissionSummary(MissionState m, int before)
        {
            return new JsonObject
            {
                ["type"] = "Mission", ["progressInitial"] = before, ["progressFinal"] = m.Progress, ["target"] = m.Target,
                ["description" + Catalog.Ml] = "Play " + Catalog.FindSong(m.SongId).Name + " " + m.Target + " times",
            };
        }

        static JsonObject ExtremeUnlockSummary(SongProgress p, int before)
        {
            return new JsonObject
            {
                ["type"] = "ExtremeUnlockPoint", ["extremeUnlockPointInitial"] = before, ["extremeUnlockPointFinal"] = p.ExtremeUnlockPoint,
                ["requiredExtremeUnlockPoint"] = 3, ["songId"] = p.SongId,
            };
        }

        static JsonArray Arr(params JsonNode[] nodes) { return new JsonArray(nodes.Where(n => n != null).ToArray()); }
    }
}
