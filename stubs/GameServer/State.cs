// Stand-in for the game's server: its in-memory state (optionally kept in the JSON file named by env
// GAME_SERVER_STATE).
//
// Seed (GameState.CreateSeed):
//   id 1000 "Player"  token "token-1000"  transfer code "TC1000"  display id "701000"
//                     beginner steps done (99999), level 5, 5000 coins, 50 diamonds, 5 song tokens,
//                     100 battle points, stamina 10/10, songs 1 and 2 unlocked (3 is left for the
//                     gacha), items 1-3 owned, one mission, one mail with 100 coins, ad chest 1,
//                     friend 1002, a friend request from 1003, a Play recommendation of song 1
//                     (downloaded at the title), Easy.
//   id 1001 "Robot"   token "254222" (the hidden string RobotSceneAPIManager sends as the robot's
//                     token), transfer code "TC1001", display id "701001", beginner steps done,
//                     100000 coins (for its bets); its plays need no stamina or arena ticket.
//   id 1002 "Friend"  token "token-1002"  transfer code "TC1002"  display id "701002", beginner done.
//   id 1003 "Rival"   token "token-1003"  transfer code "TC1003"  display id "701003", beginner done.
// New accounts (create_auto_account, first sign-in by Google/Facebook) start at beginner step 0.
// The session: signed requests reach the server without their parameters (the game's param template
// is a hidden string), so they are answered for the session account: the one created or signed in
// last (auto account, login, transfer code, Google, Facebook); logout ends it. The seed starts with
// 1000 signed in; env GAME_SERVER_SESSION gives another id, 0 for none (a new player on this device).
// A transfer-code login signs in only the account whose display id and code arrive (from
// GAME_SERVER_PARAMS display_id and transfer_code for a signed request).
// A Play recommendation is sent in every init reply until it is reported; the next play created
// with no song then plays it.
// The other parameters a signed request leaves out (display ids, item ids, currencies, multipliers)
// take the values of MissingParams: a test's seed, or env GAME_SERVER_PARAMS ("key=value,key=value").
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer
{
    public class Account
    {
        public int Id;
        public string DisplayId;
        public string AccessToken;
        public string TransferCode;
        public string Name;
        public int Exp;
        public int Coin;
        public int Diamond;
        public int SongToken;
        public int BattlePoint;
        public int Stamina;
        public int MaxStamina = 10;
        public long StaminaTime;
        public int BeginnerStep;
        public int CardAvatar = 1;
        public int CardHeadgear = 2;
        public int CardBackground = 3;
        public string GoogleId;
        public string FacebookId;
        public long AdChestId;
        public long RecommendationId;
        public int RecommendedSong;
        public int RecommendedDifficulty;
        public long LastActive;
        // The day (days since 1970, UTC) of the last greeting, given by the first init of a day.
        public long GreetingDay;
        public List<int> Items = new List<int>();
        public List<SongProgress> Progress = new List<SongProgress>();
        public List<MissionState> Missions = new List<MissionState>();
        public List<MailState> Mails = new List<MailState>();
        public Dictionary<int, string> Friends = new Dictionary<int, string>();
        public ArenaTicketState Ticket;
        public int Collectibles;
        // The robot opponent's account: no stamina or arena ticket needed for its plays.
        public bool IsRobot;

        [JsonIgnore]
        public int Level { get { return 1 + Exp / 100; } }
    }

    public class SongProgress
    {
        public long Id;
        public int SongId;
        public bool Unlocked;
        public float[] Hiscores = new float[4];
        public float[] Percentages = new float[4];
        public int[] MaxCombos = new int[4];
        public bool[] FullCombos = new bool[4];
        public int ExtremeUnlockPoint;
    }

    public class MissionState
    {
        public long Id;
        public int SongId;
        public int Difficulty;
        public int Target;
        public int Progress;
        public int RewardCoin;
    }

    public class MailState
    {
        public long Id;
        public string Detail;
        public string AttachType;
        public int AttachInt;
    }

    public class ArenaTicketState
    {
        public int Id;
        public int Win;
        public int Life;
        public int MaxWin = 9;
        public int MaxLife = 3;
    }

    public class FriendEventState
    {
        public long Id;
        public int From;
        public int To;
        public string Type;
        public string Params;
        public long Created;
        public int Status;
    }

    public class PlayState
    {
        public long Id;
        public int PlayerId;
        public int SongId;
        public int Difficulty;
        public string GameMode;
        public bool Random;
        public bool Multiplayer;
        public string MatchToken;
        public int OpponentId;
        public bool Collection;
        public int Bet;
        public bool Started;
        public long Entered;
        public bool Cancelled;
        public bool Abandoned;
        public bool Submitted;
        public long SubmittedAt;
        public int Perfect;
        public int Great;
        public int Good;
        public int Miss;
        public int Combo;
        public float Score;
        public float MaxScore;
        public int Collected;
        public string Footprint;
        public string Verdict;
        public string Rewards;
    }

    public class GameState
    {
        public List<Account> Accounts = new List<Account>();
        public List<FriendEventState> FriendEvents = new List<FriendEventState>();
        public List<PlayState> Plays = new List<PlayState>();
        public long NextId = 5000;
        public int Session;
        [JsonIgnore]
        public Dictionary<string, string> MissingParams = new Dictionary<string, string>();

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public long NewId() { return NextId++; }

        public Account FindAccount(int id) { return Accounts.Find(a => a.Id == id); }

        public Account FindByDisplayId(string displayId) { return Accounts.Find(a => a.DisplayId == displayId); }

        public PlayState FindPlay(long id) { return Plays.Find(p => p.Id == id); }

        public Account NewAccount(string name)
        {
            int id = 1000;
            foreach (var a in Accounts) id = Math.Max(id, a.Id + 1);
            var account = new Account
            {
                Id = id, DisplayId = (700000 + id).ToString(), AccessToken = "token-" + id + "-" + NewId(),
                TransferCode = "TC" + id, Name = name, Coin = 1000, Diamond = 10, SongToken = 1, Stamina = 10,
                StaminaTime = Server.Now(), AdChestId = 1
            };
            account.Items.AddRange(new[] { 1, 2, 3 });
            account.Progress.Add(new SongProgress { Id = NewId(), SongId = 1, Unlocked = true });
            account.Missions.Add(new MissionState { Id = NewId(), SongId = 1, Target = 3, RewardCoin = 100 });
            Accounts.Add(account);
            return account;
        }

        public static GameState CreateSeed()
        {
            var s = new GameState();
            var player = Seed(s, 1000, "Player", "token-1000", 5000, 50, 5, 100);
            player.Exp = 420;
            player.Progress.Add(new SongProgress { Id = s.NewId(), SongId = 2, Unlocked = true });
            player.RecommendationId = s.NewId();
            player.RecommendedSong = 1;
            player.Mails.Add(new MailState { Id = s.NewId(), Detail = "Welcome! Here are 100 coins.", AttachType = "Coin", AttachInt = 100 });
            var robot = Seed(s, 1001, "Robot", "254222", 100000, 0, 0, 80);
            robot.IsRobot = true;
            var friend = Seed(s, 1002, "Friend", "token-1002", 1000, 0, 0, 60);
            var rival = Seed(s, 1003, "Rival", "token-1003", 1000, 0, 0, 40);
            player.Friends[1002] = "Friend";
            friend.Friends[1000] = "Friend";
            player.Friends[1003] = "Pending";
            rival.Friends[1000] = "Added";
            int session;
            s.Session = int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_SESSION"), out session) ? session : 1000;
            return s;
        }

        static Account Seed(GameState s, int id, string name, string token, int coin, int diamond, int songToken, int battlePoint)
        {
            var a = new Account
            {
                Id = id, DisplayId = (700000 + id).ToString(), AccessToken = token, TransferCode = "TC" + id, Name = name,
                Exp = 100, Coin = coin, Diamond = diamond, SongToken = songToken, BattlePoint = battlePoint, Stamina = 10,
                StaminaTime = Server.Now(), BeginnerStep = 99999, AdChestId = 1
            };
            a.Items.AddRange(new[] { 1, 2, 3 });
            a.Progress.Add(new SongProgress { Id = s.NewId(), SongId = 1, Unlocked = true });
            a.Missions.Add(new MissionState { Id = s.NewId(), SongId = 1, Target = 3, RewardCoin = 100 });
            s.Accounts.Add(a);
            return a;
        }

        public static GameState Load(string path)
        {
            var s = !string.IsNullOrEmpty(path) && File.Exists(path) ? JsonSerializer.Deserialize<GameState>(File.ReadAllText(path), Options) : CreateSeed();
            foreach (var pair in (Environment.GetEnvironmentVariable("GAME_SERVER_PARAMS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                s.MissingParams[pair.Split('=')[0]] = pair.Substring(pair.IndexOf('=') + 1);
            return s;
        }

        public void Save(string path)
        {
            if (!string.IsNullOrEmpty(path))
                File.WriteAllText(path, JsonSerializer.Serialize(this, Options));
        }
    }
}
