// Stand-in for the game's server: its fixed content (songs with charts, items, config, news, arena
// week, collection event, billing offer) and the files it serves under /files/ (placeholder PNGs,
// silent WAVs), each announced with the MD5 of the bytes served.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Catalog
    {
        // Hidden keys: models read these fields through the obfuscator's strings, which read as their
        // ids' digits. A multi-language field <f> is given once under <f> + "270350" (any language).
        public const string Ml = "270350";
        public const string K_Id = "25234";
        public const string K_Name = "67454";
        public const string K_Description = "157382";
        public const string K_Url = "267800";
        public const string K_Md5 = "267812";
        public const string K_Size = "267824";

        public class Song
        {
            public int Id;
            public string Name;
            public int[] Levels;
        }

        public static readonly Song[] Songs =
        {
            new Song { Id = 1, Name = "First Song", Levels = new[] { 1, 3, 5, 8 } },
            new Song { Id = 2, Name = "Second Song", Levels = new[] { 2, 4, 6, 9 } },
            new Song { Id = 3, Name = "Third Song", Levels = new[] { 3, 5, 7, 10 } },
        };

        public static readonly int[] ButtonCounts = { 4, 6, 8, 8 };
        public static readonly string[] ArtFields = { "coverArt", "name_small", "name_large", "preview", "background0", "background1", "background2" };

        // id, type, price (coins), purchasable
        public static readonly object[][] Items =
        {
            new object[] { 1, "Avatar", 0, false },
            new object[] { 2, "Headgear", 0, false },
            new object[] { 3, "Card", 0, false },
            new object[] { 4, "Avatar", 300, true },
            new object[] { 5, "Headgear", 300, true },
        };

        public const int StaminaInterval = 300;
        public const int DrawSongPrice = 100;
        public const int ReplenishStaminaPrice = 10;
        public const int BattlePointAmount = 10;
        public const int BattlePointCostCoin = 100;
        public const int ArenaWeekId = 1;
        public const int TicketPrice = 200;
        public const int ExtendCost = 100;
        public const int ExtendLife = 1;
        public static readonly int[] RewardWins = { 3, 6, 9 };
        public static readonly string[] RewardTypes = { "Coin", "Item", "Song" };
        public static readonly int[] RewardIds = { 300, 5, 3 };
        public const int EventId = 1;
        public const int EventGachaCost = 10;
        public const int EventGachaCostCoin = 500;

        // ---- JSON of the fixed content ----

        public static JsonObject GlobalConfig(string baseUrl)
        {
            return new JsonObject
            {
                ["staminaRecoveryInterval"] = StaminaInterval,
                ["drawSongPrice"] = DrawSongPrice,
                ["replenishStaminaPrice"] = ReplenishStaminaPrice,
                ["contactUsPageUrl"] = baseUrl + "/contact",
                ["resourceUrlPrefix"] = baseUrl + "/files/",
                ["heartbeatInterval"] = 30,
                ["casualRobotJoinTimeMin"] = 5,
                ["casualRobotJoinTimeMax"] = 10,
                ["arenaOpen"] = 1,
                ["theme"] = "Gold",
                ["rankingPageUrl" + Ml] = baseUrl + "/ranking",
                ["allowPurchaseBattlePoint"] = 1,
                ["battlePointPurchaseAmount"] = BattlePointAmount,
                ["battlePointPurchaseCostCoin"] = BattlePointCostCoin,
                ["casualMatchingSplitLevel"] = 10,
                ["arenaMatchingSplitLevel"] = 10,
                ["androidGCMProjectId"] = "0",
            };
        }

        public static JsonArray ImageProfiles()
        {
            return new JsonArray
            {
                new JsonObject { ["id"] = "title_logo", ["profile_image_url"] = "image-title_logo.png", ["md5"] = Md5("image-title_logo.png"), ["build_version"] = -1, ["file_size"] = Bytes("image-title_logo.png").Length },
            };
        }

        public static JsonObject NewsConfig()
        {
            // A news page, shown once as the menu opens and from its news button.
            var json = new JsonObject { ["270362" + Ml] = "Welcome to the stand-in server.", ["270390"] = 1, ["270412" + Ml] = Api.baseUrl + "/news" };
            foreach (var art in new[] { "259174", "259232", "259290", "259348", "259406" })
                File(json, art, "news_" + art + ".png");
            return json;
        }

        public static JsonObject ArenaWeek()
        {
            var json = new JsonObject
            {
                [K_Id] = ArenaWeekId, ["266796"] = 1, [K_Name + Ml] = "Arena Week", [K_Description + Ml] = "Win nine matches for the prize song.",
                ["266818"] = 3, ["266848"] = 4, ["266892"] = 5, ["266940"] = 3,
                ["266980"] = 1, ["267008"] = ExtendCost, ["267034"] = ExtendLife, ["267144"] = TicketPrice,
                ["267172"] = "arena_banner_1.png", ["267196"] = Md5("arena_banner_1.png"), ["267220"] = Bytes("arena_banner_1.png").Length,
            };
            for (int i = 0; i < 3; i++)
            {
                json["267060" + i] = RewardWins[i];
                json["267088" + i] = RewardTypes[i];
                json["267118" + i] = RewardIds[i];
            }
            return json;
        }

        public static JsonObject CollectionEvent(string baseUrl)
        {
            var json = new JsonObject
            {
                [K_Id] = EventId, [K_Name + Ml] = "Collection Event", ["267308"] = "0,Song,2|5,Item,5",
                ["266818"] = 3, ["266848"] = 4, ["266892"] = 5, ["266940"] = 3,
                ["267350"] = new JsonObject { ["267414" + Ml] = "Collection on", ["267422" + Ml] = "Collection off" }.ToJsonString(Server.Plain),
                ["267432"] = 1, ["267454"] = EventGachaCost, ["267478"] = 1, ["267524"] = EventGachaCostCoin,
                ["267558" + Ml] = "Event Gacha", ["267582" + Ml] = "Draw a prize", ["267610" + Ml] = "Collector reward",
                ["267662"] = "x1,0|x2,100|x3,200",
                ["267726" + Ml] = "Star",
                ["268038"] = 7 * 86400, ["268070"] = 1, ["268114"] = "", ["268248"] = 1,
                // The boost offer (no product of its own: it leads to the shop) and the event's web page.
                ["268188"] = new JsonObject { ["157090" + Ml] = "Boost", ["157382" + Ml] = "Collect more {0}" }.ToJsonString(Server.Plain),
                ["268280"] = new JsonObject { ["268314" + Ml] = "", ["157364" + Ml] = "Event page", ["268326" + Ml] = baseUrl + "/event", ["268344" + Ml] = baseUrl + "/event" }.ToJsonString(Server.Plain),
            };
            File(json, "267762", "collectible_1.png");
            File(json, "267926", "collectible_icon_1.png");
            return json;
        }

        static void File(JsonObject json, string prefix, string name)
        {
            json[prefix + K_Url] = name;
            json[prefix + K_Md5] = Md5(name);
            json[prefix + K_Size] = Bytes(name).Length;
        }

        public static JsonObject SongMeta(Song s)
        {
            var json = new JsonObject
            {
                ["id"] = s.Id, ["name"] = s.Name,
                ["required_extreme_unlock_point"] = 3, ["required_unlock_point_for_random_mode"] = 5,
                ["visibility"] = 1, ["compulsory_download"] = s.Id == 1 ? 1 : 0, ["open_for_drawing"] = 1, ["open_for_arena"] = 1,
                ["open_for_billing"] = s.Id == 3 ? 1 : 0, ["billing_product_name"] = s.Id == 3 ? "song_3" : "", ["description"] = s.Name,
                ["unlock_show_gotcha"] = 0, ["unlock_show_arena"] = 0, ["unlock_message" + Ml] = s.Name + " unlocked",
            };
            int[] unlock = { 0, 70, 70, 80 };
            for (int d = 0; d < 4; d++)
            {
                json["level_" + d] = s.Levels[d];
                json["locked_message_" + d + Ml] = "Locked";
                json["unlock_param_" + d] = unlock[d];
                json["button_count_" + d] = ButtonCounts[d];
                json["note_offset_" + d] = 0;
            }
            string audio = "song_" + s.Id + "_audio.wav", demo = "song_" + s.Id + "_demo_audio.wav";
            json["song_audio_url"] = audio;
            json["song_audio_md5"] = Md5(audio);
            json["song_audio_file_size"] = Bytes(audio).Length;
            // The menu fetches the demo and the preview art itself (not through the download dialog,
            // which adds the files' address to a bare name), so these are sent as full addresses.
            json["demo_song_audio_url"] = Api.baseUrl + "/files/" + demo;
            json["demo_song_audio_md5"] = Md5(demo);
            json["demo_song_audio_file_size"] = Bytes(demo).Length;
            return json;
        }

        // The song a play starts: its metadata with the chart of one difficulty as a notes profile.
        public static JsonObject SongWithChart(Song s, int difficulty)
        {
            var json = SongMeta(s);
            string chart = Chart(s.Id, difficulty);
            json["notes"] = new JsonObject
            {
                ["id"] = s.Id * 10 + difficulty, ["song_id"] = s.Id, ["difficult"] = difficulty, ["version"] = 1,
                ["md5"] = Md5Of(Encoding.UTF8.GetBytes(chart)), ["content"] = chart,
            };
            return json;
        }

        public static string Chart(int songId, int difficulty)
        {
            // A BPM note first (the metronome needs one); its keys are the hidden strings BpmNoteModel reads.
            var notes = new JsonArray { new JsonObject { ["id"] = 100, ["type"] = "BpmNote", ["time"] = 0.0, ["channel"] = 0, ["270526"] = 120, ["270536"] = 4 } };
            int count = 8 + 4 * difficulty;
            for (int i = 0; i < count; i++)
                notes.Add(new JsonObject { ["id"] = i + 1, ["type"] = "TapNote", ["time"] = 2.0 + i * 0.5, ["channel"] = (i * (songId + 1)) % ButtonCounts[difficulty] });
            return new JsonObject { ["calibration"] = false, ["notes"] = notes }.ToJsonString(Server.Plain);
        }

        public static JsonObject ArtProfile(Song s)
        {
            var json = new JsonObject { ["id"] = s.Id, ["songId"] = s.Id, ["size"] = 0, ["coverKey"] = "", ["storyBackgroundIndex"] = 0, ["backgroundFocus"] = 0.5 };
            foreach (var f in ArtFields)
            {
                string name = s.Id + "_" + f + ".png";
                json[f + "_url"] = f == "preview" ? Api.baseUrl + "/files/" + name : name;
                json[f + "_md5"] = Md5(name);
                json[f + "_size"] = Bytes(name).Length;
            }
            return json;
        }

        public static JsonObject Item(object[] item)
        {
            int id = (int)item[0];
            string icon = "item-" + id + "-icon.png", image = "item-" + id + ".png";
            return new JsonObject
            {
                ["id"] = id, ["type"] = (string)item[1], ["visibility"] = 1, ["purchase_allowed"] = (bool)item[3] ? 1 : 0,
                ["adobe_price"] = (int)item[2], ["enabled"] = 1,
                ["image_icon_url"] = icon, ["image_icon_md5"] = Md5(icon), ["image_icon_file_size"] = Bytes(icon).Length,
                ["image_url"] = image, ["image_md5"] = Md5(image), ["image_file_size"] = Bytes(image).Length,
                ["image_overlay_url"] = "", ["unlock_text" + Ml] = "Item " + id,
            };
        }

        public static object[] FindItem(int id) { return Array.Find(Items, i => (int)i[0] == id); }

        public static Song FindSong(int id) { return Array.Find(Songs, s => s.Id == id); }

        public static JsonArray DownloadDialogHints()
        {
            var hint = new JsonObject { ["id"] = 1 };
            foreach (var f in new[] { "textImageHintEn", "textImageHintJa", "textImageHintJaMale", "textImageHintKo", "textImageHintTc" })
            {
                string name = "hint_1_" + f + ".png";
                hint[f + ".url"] = name;
                hint[f + ".md5"] = Md5(name);
                hint[f + ".fileSize"] = Bytes(name).Length;
            }
            return new JsonArray { hint };
        }

        public static JsonArray BillingOffers()
        {
            return new JsonArray
            {
                new JsonObject
                {
                    ["id"] = 1, ["product"] = "offer_1", ["offer_id"] = 1, ["title" + Ml] = "Coin pack", ["description" + Ml] = "500 coins",
                    ["banner.url"] = "-", ["banner.md5"] = "-", ["banner.file_size"] = 0, ["remaining_time"] = 86400,
                },
            };
        }

        // ---- files ----

        static readonly Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();

        // The bytes served as /files/<name>: a WAV of silence for .wav names (songs 14 s, demos 2 s),
        // otherwise a small blank PNG.
        public static byte[] Bytes(string name)
        {
            lock (cache)
            {
                byte[] b;
                if (!cache.TryGetValue(name, out b))
                {
                    b = name.EndsWith(".wav") ? Wav(name.Contains("demo") ? 2 : 14) : Png(4, 4);
                    cache[name] = b;
                }
                return b;
            }
        }

        public static string Md5(string name) { return Md5Of(Bytes(name)); }

        // The MD5 as the game's MD5Helper writes it: each byte formatted with the game's hidden format
        // string 6288 (so the game's check of a downloaded file agrees with what is announced).
        public static string Md5Of(byte[] bytes)
        {
            var sb = new StringBuilder();
            foreach (byte b in MD5.HashData(bytes)) sb.Append(b.ToString(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(6288)));
            return sb.ToString();
        }

        static byte[] Wav(int seconds)
        {
            const int rate = 8000;
            int dataSize = rate * 2 * seconds;
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + dataSize); w.Write(Encoding.ASCII.GetBytes("WAVE"));
            w.Write(Encoding.ASCII.GetBytes("fmt ")); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(dataSize); w.Write(new byte[dataSize]);
            return ms.ToArray();
        }

        // A blank (white) placeholder image, encoded by the engine stand-in's texture.
        static byte[] Png(int width, int height)
        {
            var texture = new UnityEngine.Texture2D(width, height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++) texture.SetPixel(x, y, UnityEngine.Color.white);
            return texture.EncodeToPNG();
        }
    }
}
