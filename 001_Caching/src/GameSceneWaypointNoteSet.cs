/*
 * Collects the waypoint notes of one group and grades the group through its last note. Each body
 * press is recorded by index. When the last note is pressed or reaches its time, a penalty from
 * the count of unpressed earlier indices is added to the timing error before the grade lookup. An
 * early press of the last note stores how early it was and returns Undetermined, so OnNoteOnTime
 * issues the final grade at arrival.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSceneWaypointNoteSet
{
    public enum State
    {
        Idle,
        Active,
    }

    public State state;

    public int id;

    public List<GameSceneWaypointNote> notes = new List<GameSceneWaypointNote>();

    /// <summary>
    /// Maps each index to whether it was pressed; OnNoteJoined sets false for every joined note.
    /// </summary>
    public Dictionary<int, bool> bodyNotePressed = new Dictionary<int, bool>();

    /// <summary>
    /// MaxValue means the last note was not pressed early, and OnNoteOnTime then returns
    /// Undetermined.
    /// </summary>
    public float bestArrivalTimeDiff = float.MaxValue;

    public void OnNoteJoined(GameSceneWaypointNote note)
    {
        notes.Add(note);
        bodyNotePressed[note.model.index] = false;
    }

    public NotePressedGrade OnNotePressed(GameSceneWaypointNote note)
    {
        SkyLogger.Log(string.Format(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(245852), (object)id, (object)note.model.index));
        bodyNotePressed[note.model.index] = true;
        if (!note.model.isLastOfGroup)
        {
            return NotePressedGrade.Undetermined;
        }
        bool isEarly = MusicManager.instance.audioTime <= note.model.time;
        // Overwrites with the seconds still remaining: a press at 9.95 for a target of 10.0 stores
        // 0.05.
        if (isEarly)
        {
            bestArrivalTimeDiff = (float)(note.model.time - MusicManager.instance.audioTime);
        }
        int lastIndex = note.model.index;
        int missedCount = 0;
        for (int i = 0; i < lastIndex; i++)
        {
            if (!IsBodyNotePressed(i))
            {
                SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(245930) + i);
                missedCount++;
            }
        }
        // Takes the smaller of the stored early margin and the current distance from the target
        // time.
        float timingError = Mathf.Min(bestArrivalTimeDiff, Mathf.Abs((float)(MusicManager.instance.audioTime - note.model.time)));
        // Integer division: 2*missedCount/lastIndex truncates, so the penalty is 0, 0.24 or 0.96
        // (e.g. 1 missed of 4 gives 0). An index of 0 would divide by zero.
        float penalty = Mathf.Pow((float)(2 * missedCount / lastIndex), 2f) * 0.24f;
        // The combined error is scaled by 0.8 before the lookup, so 0.05 s with no misses is
        // graded as 0.04.
        NotePressedGrade result = GameSceneNote.EvaluatedGradeByTimeDifference((timingError + penalty) * 0.8f);
        SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(245976) + missedCount);
        // A good enough early press is deferred, and the arrival step grades it again from
        // bestArrivalTimeDiff; late presses and misses return at once.
        if (isEarly && result != NotePressedGrade.Miss)
        {
            SkyLogger.Log(string.Concat(new object[6]
            {
                JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246032),
                id,
                JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246152),
                isEarly,
                JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246128),
                result
            }));
            return NotePressedGrade.Undetermined;
        }
        SkyLogger.Log(string.Concat(new object[6]
        {
            JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246032),
            id,
            JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246076),
            isEarly,
            JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246128),
            result
        }));
        return result;
    }

    public NotePressedGrade OnNoteOnTime(GameSceneWaypointNote note)
    {
        if (!note.model.isLastOfGroup)
        {
            return NotePressedGrade.Undetermined;
        }
        int missedCount = 0;
        int lastIndex = note.model.index;
        for (int j = 0; j < lastIndex; j++)
        {
            if (!IsBodyNotePressed(j))
            {
                missedCount++;
            }
        }
        if (bestArrivalTimeDiff == float.MaxValue)
        {
            return NotePressedGrade.Undetermined;
        }
        float timingError = bestArrivalTimeDiff;
        // Same truncated penalty as in OnNotePressed.
        float penalty = Mathf.Pow((float)(2 * missedCount / lastIndex), 2f) * 0.24f;
        SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246208) + missedCount);
        NotePressedGrade result = GameSceneNote.EvaluatedGradeByTimeDifference((timingError + penalty) * 0.8f);
        // A stored early press is never graded Miss here, only lifted to Good.
        if (result == NotePressedGrade.Miss)
        {
            result = NotePressedGrade.Good;
        }
        return result;
    }

    public NotePressedGrade OnNoteMissed(GameSceneWaypointNote note)
    {
        return (!note.model.isLastOfGroup) ? NotePressedGrade.Undetermined : NotePressedGrade.Miss;
    }

    private bool IsBodyNotePressed(int index)
    {
        // Indices that never joined count as unpressed.
        return bodyNotePressed.ContainsKey(index) && bodyNotePressed[index];
    }
}
