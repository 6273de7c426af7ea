/*
 * Reads an arena ticket's win and life counters and its optional week from JSON, and derives from
 * the wins whether it is finished and which match class it is in.
 */
using SimpleJSON;

public class ArenaTicket : Model {

  public int id;
  public int win;
  public int maxWin;
  public int life;
  public int maxLife;
  public ArenaWeek week;

	public ArenaTicket() {}

  public static ArenaTicket CreateFromJson(JSONNode json) {
    if (json == null) return null;
    var a = new ArenaTicket();
    a.ReadJson(json);
    return a;
  }

  public override void ReadJson(JSONNode json) {
    id = json["arena_tournament_id"].AsInt;
    win = json["win"].AsInt;
    maxWin = json["max_win"].AsInt;
    life = json["life"].AsInt;
    maxLife = json["max_life"].AsInt;
    var weekJson = json["week"].AsObject;
    if (weekJson != null) {
      week = ArenaWeek.CreateFromJson(weekJson);
    }
  }

  public bool IsFinished() {
    return win >= maxWin;
  }

  public int GetMatchClass() {
    // Integer division groups wins in threes: 0–2 wins give class 0, 3–5 give 1, and 7 gives 2.
    return win / 3;
  }
}
