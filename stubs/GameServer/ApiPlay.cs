// Stand-in for the game's server: plays (create, start, enter, submit, verdict, cancel, abandon). The
// verdict compares the submitted score with the opponent's play of the same match token, or with a
// robot's score when there is no human opponent.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static partial class Api
    {
        static readonly int[] AllowedBets = { 0, 10, 50, 100 };

        static PlayState NewPlay(Account a, int songId, int difficulty, string gameMode, bool random, bool multiplayer, string matchToken, int opponentId)
        {
            var p = new PlayState
            {
                Id = S.NewId(), PlayerId = a.Id, SongId = songId, Difficulty = difficulty, GameMode = gameMode, Random = random,
                Multiplayer = multiplayer, MatchToken = matchToken ?? "", OpponentId = opponentId,
            };
            S.Plays.Add(p);
            return p;
        }

        // The account's play with that id; id 0 (a signed request carries none here) names its latest play.
        static PlayState OwnPlay(Account a, long id)
        {
            var p = id == 0 ? S.Plays.FindLast(x => x.PlayerId == a.Id) : S.FindPlay(id);
            if (p == null || p.PlayerId != a.Id) throw Fail("No such play");
            return p;
        }

        static JsonObject CreatePlay(Request r)
        {
            var a = Auth(r);
            int songId = r.Int("song_id"), difficulty = r.Int("difficulty");
            // A signed request carries no song here: the recommended song once its recommendation is reported, else
            // GAME_SERVER_PARAMS's song_id and difficulty (read above), else the account's newest unlocked song (the top of the menu's list).
            if (songId == 0 && a.RecommendationId == 0 && a.RecommendedSong != 0)
            {
                songId = a.RecommendedSong;
                difficulty = a.RecommendedDifficulty;
                a.RecommendedSong = 0;
            }
            if (songId == 0) songId = a.Progress.Where(x => x.Unlocked).OrderBy(x => x.Id).Last().SongId;
            string mode = r.Get("game_mode") ?? "casual";
            if (Catalog.FindSong(songId) == null || !a.Progress.Any(x => x.SongId == songId && x.Unlocked)) throw Fail("The song is locked");
            if (difficulty < 0 || difficulty > 3) throw Fail("No such difficulty");
            if (a.IsRobot)
            {
            }
            else if (mode == "arena")
            {
                if (a.Ticket == null || a.Ticket.Life <= 0 || a.Ticket.Win >= a.Ticket.MaxWin) throw Fail("No usable arena ticket");
            }
            else
            {
                if (a.Stamina < 1) throw Fail("Not enough stamina");
                if (a.Stamina >= a.MaxStamina) a.StaminaTime = Server.Now();
                a.Stamina--;
            }
            bool multiplayer = r.Bool("is_multiplayer");
            string token = r.Get("multiplayer_match_token");
            var p = S.Plays.Find(x => x.PlayerId == a.Id && !x.Started && !string.IsNullOrEmpty(token) && x.MatchToken == token && x.SongId == songId)
                ?? NewPlay(a, songId, difficulty, mode, r.Bool("random_mode"), multiplayer, token, r.Int("opponent_player_id"));
            p.GameMode = mode;
            p.Difficulty = difficulty;
            p.OpponentId = r.Int("opponent_player_id");
            p.Multiplayer = multiplayer;
            p.Collection = r.Bool("collection_enabled");
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["play_id"] = p.Id, ["allow_betting"] = multiplayer && mode == "casual",
                ["allowed_bets"] = new JsonArray(AllowedBets.Select(b => (JsonNode)b).ToArray()), ["default_bet_index"] = 0,
            };
        }

        static JsonObject StartPlay(Request r)
        {
            var a = Auth(r);
            var p = OwnPlay(a, r.Long("play_id"));
            if (p.Cancelled || p.Submitted) throw Fail("The play is over");
            int bet = r.Int("bet");
            if (!AllowedBets.Contains(bet)) throw Fail("This bet is not allowed");
            if (bet > a.Coin) throw Fail("Not enough Coin");
            p.Bet = bet;
            p.Started = true;
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["play"] = PlayJson(p), ["song"] = Catalog.SongWithChart(Catalog.FindSong(p.SongId), p.Difficulty),
            };
        }

        static PlayState OpponentPlay(PlayState p)
        {
            // The robot's requests carry no match token: its match is the latest human play.
            if (S.FindAccount(p.PlayerId).IsRobot) return S.Plays.FindLast(x => x.PlayerId != p.PlayerId);
            if (!p.Multiplayer || string.IsNullOrEmpty(p.MatchToken)) return null;
            return S.Plays.Find(x => x.PlayerId != p.PlayerId && x.MatchToken == p.MatchToken && (p.OpponentId == 0 || x.PlayerId == p.OpponentId));
        }

        // Both players may start once both have entered the game scene; a cancelled play on either side,
        // or an opponent who has not entered 15 s after this one did, cancels the match.
        static JsonObject ReportEntered(Request r)
        {
            var a = Auth(r);
            var p = OwnPlay(a, r.Long("play_id"));
            if (p.Entered == 0) p.Entered = Server.Now();
            var opponent = OpponentPlay(p);
            bool opponentEntered = opponent != null && opponent.Entered != 0;
            bool cancelled = p.Cancelled || (opponent != null && (opponent.Cancelled || opponent.Abandoned))
                || (p.Multiplayer && !opponentEntered && Server.Now() - p.Entered >= 15);
            bool canStart = !cancelled && (!p.Multiplayer || opponentEntered);
            return new JsonObject { ["battlePoint"] = a.BattlePoint, ["canStart"] = canStart, ["matchCancelled"] = cancelled };
        }

        static void Submit(PlayState p, Request r, string perfect, string great, string good, string miss, string combo)
        {
            if (p.Submitted) return;
            p.Submitted = true;
            p.SubmittedAt = Server.Now();
            p.Perfect = r.Int(perfect);
            p.Great = r.Int(great);
            p.Good = r.Int(good);
            p.Miss = r.Int(miss);
            p.Combo = r.Int(combo);
            p.Score = r.Float("score");
            p.MaxScore = r.Float("max_score");
            p.Collected = r.Int("collected_collectible_count");
            p.Footprint = r.Get("footprint");
        }

        static JsonObject SubmitPlay(Request r)
        {
            var a = Auth(r);
            var p = OwnPlay(a, r.Long("play_id"));
            if (p.Cancelled) throw Fail("The play was cancelled");
            Submit(p, r, "perfect", "great", "good", "miss", "combo");
            return new JsonObject();
        }

        static JsonObject RequestVerdict(Request r)
        {
            var a = Auth(r);
            var p = OwnPlay(a, r.Long("playId", "play_id"));
            if (!p.Submitted) throw Fail("The play has not been submitted");
            if (p.Verdict == null)
            {
                var opponent = OpponentPlay(p);
                int foeId = p.OpponentId != 0 ? p.OpponentId : opponent != null ? opponent.PlayerId : 0;
                var foe = (p.Multiplayer || opponent != null) && foeId != 0 ? S.FindAccount(foeId) : null;
                if (foe != null && (opponent == null || !opponent.Submitted))
                {
                    // The client's "waiting expired" flag is lost in a signed request, so the wait also
                    // expires 30 s (the client's countdown) after the submission.
                    if (!r.Bool("waitingExpired", "waiting_expired") && Server.Now() - p.SubmittedAt < 30) return new JsonObject { ["verdict"] = false };
                    Judge(a, p, foe, null, true);
                }
                else if (foe != null)
                    Judge(a, p, foe, opponent, false);
                else
                    Judge(a, p, Robot(), null, false);
            }
            var verdict = JsonNode.Parse(p.Verdict).AsObject();
            var foeAccount = S.FindAccount(verdict["foe"]["id"].GetValue<int>());
            string friendship;
            a.Friends.TryGetValue(foeAccount.Id, out friendship);
            // A casual play ends with an interstitial (showAd); an arena play doesn't.
            return new JsonObject
            {
                ["verdict"] = verdict, ["player"] = PlayerJson(a, true), ["arenaTicket"] = TicketJson(a),
                ["playerCollectionEvent"] = PlayerEventJson(a), ["progressObject"] = ProgressJson(Progress(a, p.SongId)),
                ["playerItemArray"] = ItemArray(a), ["missionArray"] = MissionArray(a), ["profitSummaryArray"] = JsonNode.Parse(p.Rewards),
                ["showAddFriendButton"] = foeAccount != Robot() && friendship == null, ["showAd"] = p.GameMode != "arena", ["recommendation"] = null,
            };
        }

        // Decides the play once, applies its rewards and keeps the verdict and profit summaries on it.
        // foeScore, when given, stands for the foe's play (GameSceneSubmitPlayLoader sends it).
        static JsonArray Judge(Account a, PlayState p, Account foe, PlayState opponent, bool foeDisconnected, float? foePercentageGiven = null)
        {
            float own = Percentage(p);
            float foePercentage = opponent != null ? Percentage(opponent) : foePercentageGiven ?? (foeDisconnected ? 0 : RobotPercentage(p.SongId, p.Difficulty));
            bool win = foeDisconnected || own > foePercentage || (own == foePercentage && opponent != null && a.Id < opponent.PlayerId);
            var progress = Progress(a, p.SongId);
            int d = p.Difficulty;
            bool newRecord = p.Score > progress.Hiscores[d];
            progress.Hiscores[d] = Math.Max(progress.Hiscores[d], p.Score);
            progress.Percentages[d] = Math.Max(progress.Percentages[d], own);
            progress.MaxCombos[d] = Math.Max(progress.MaxCombos[d], p.Combo);
            progress.FullCombos[d] |= p.Miss == 0 && p.Perfect + p.Great + p.Good > 0;

            var profits = new JsonArray();
            int coin = 30 + (win ? 20 : 0) + (win ? p.Bet : -Math.Min(p.Bet, a.Coin));
            profits.Add(CurrencySummary("coin", a.Coin, a.Coin + coin));
            a.Coin += coin;
            int expBefore = a.Exp;
            a.Exp += win ? 30 : 20;
            profits.Add(ExpSummary(a, expBefore));
            if (win && (p.Multiplayer || p.GameMode == "arena"))
            {
                profits.Add(CurrencySummary("battlePoint", a.BattlePoint, a.BattlePoint + 10));
                a.BattlePoint += 10;
            }
            if (p.Collection && p.Collected > 0)
            {
                profits.Add(CollectibleSummary(a.Collectibles, a.Collectibles + p.Collected));
                a.Collectibles += p.Collected;
            }
            if (p.GameMode == "arena" && a.Ticket != null && !a.IsRobot)
            {
                if (win) a.Ticket.Win++;
                else a.Ticket.Life--;
            }
            foreach (var m in a.Missions.Where(m => m.SongId == p.SongId).ToList())
            {
                int before = m.Progress;
                m.Progress++;
                profits.Add(MissionSummary(m, before));
                if (m.Progress < m.Target) continue;
                profits.Add(CurrencySummary("coin", a.Coin, a.Coin + m.RewardCoin));
                a.Coin += m.RewardCoin;
                a.Missions.Remove(m);
                a.Missions.Add(NewMission(a));
            }

            var verdict = new JsonObject
            {
                ["song_id"] = p.SongId, ["difficulty"] = p.Difficulty,
                ["own_perfect_count"] = p.Perfect, ["own_great_count"] = p.Great, ["own_good_count"] = p.Good, ["own_miss_count"] = p.Miss,
                ["own_percentage"] = own, ["own_max_combo"] = p.Combo, ["own_is_new_record"] = newRecord, ["own_is_random_mode"] = p.Random,
                ["own_win"] = win, ["own_disconnected"] = false,
                ["versus"] = true, ["foe"] = PlayerJson(foe, false),
                ["foe_percentage"] = foePercentage, ["foe_is_new_record"] = false, ["foe_win"] = !win, ["foe_disconnected"] = foeDisconnected,
            };
            if (opponent != null)
            {
                verdict["foe_perfect_count"] = opponent.Perfect;
                verdict["foe_great_count"] = opponent.Great;
                verdict["foe_good_count"] = opponent.Good;
                verdict["foe_miss_count"] = opponent.Miss;
                verdict["foe_max_combo"] = opponent.Combo;
                verdict["foe_is_random_mode"] = opponent.Random;
            }
            else
            {
                int notes = 8 + 4 * p.Difficulty, perfect = (int)(notes * foePercentage / 100f);
                verdict["foe_perfect_count"] = perfect;
                verdict["foe_miss_count"] = notes - perfect;
                verdict["foe_max_combo"] = perfect;
            }
            p.Verdict = verdict.ToJsonString(Server.Plain);
            p.Rewards = profits.ToJsonString(Server.Plain);
            return profits;
        }

        // Submit and verdict in one form call, against the foe score the client sends.
        static JsonObject GameSceneSubmitPlay(Request r)
        {
            var a = Auth(r);
            var p = OwnPlay(a, r.Long("play_id"));
            if (p.Cancelled) throw Fail("The play was cancelled");
            Submit(p, r, "perfect", "great", "good", "miss", "combo");
            var foe = S.FindAccount(r.Int("foe_player_id")) ?? Robot();
            if (p.Verdict == null)
            {
                float? foePercentage = r.Get("foe_score") != null && p.MaxScore > 0 ? r.Float("foe_score") / p.MaxScore * 100f : (float?)null;
                Judge(a, p, foe, null, false, foePercentage);
            }
            return new JsonObject
            {
                ["player"] = PlayerJson(a, true), ["arena_ticket"] = TicketJson(a), ["play"] = PlayJson(p),
                ["progress"] = ProgressJson(Progress(a, p.SongId)), ["player_item"] = ItemArray(a), ["missions"] = MissionArray(a),
                ["profit_summary"] = JsonNode.Parse(p.Rewards), ["reward"] = new JsonObject(), ["extra_rewards"] = new JsonArray(),
                ["completed_missions"] = new JsonArray(),
            };
        }

        // The opponent did not load: the play is dropped and its stamina given back.
        static JsonObject CancelPlay(Request r)
        {
            var a = Auth(r);
            var p = OwnPlay(a, r.Long("play_id"));
            if (!p.Cancelled && !p.Submitted)
            {
                p.Cancelled = true;
                if (p.GameMode != "arena") a.Stamina = Math.Min(a.MaxStamina, a.Stamina + 1);
            }
            return new JsonObject { ["player"] = PlayerJson(a, true), ["arena_ticket"] = TicketJson(a) };
        }

        // Leaving a play counts as a loss of an arena life.
        static JsonObject AbandonPlay(Request r)
        {
            var a = Auth(r);
            var p = OwnPlay(a, r.Long("playId", "play_id"));
            if (!p.Abandoned && !p.Submitted)
            {
                p.Abandoned = true;
                if (p.GameMode == "arena" && a.Ticket != null && !a.IsRobot) a.Ticket.Life--;
            }
            return new JsonObject { ["resultMap"] = PlayerJson(a, true), ["extraMap"] = TicketJson(a) };
        }
    }
}
