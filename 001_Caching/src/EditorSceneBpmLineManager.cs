/*
 * Lays out beat lines along x from the BPM notes in the note manager, reusing pooled line objects
 * and instantiating more only when the pool runs short. The notes are first sorted by x. A pointer
 * then walks from 0 to 180, placing one line per subdivision spaced 60/bpm/linePerBeat apart and
 * switching tempo when it reaches the next BPM note. Pooled lines left over are parked at x 10000.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorSceneBpmLineManager : MonoBehaviour
{
    public EditorSceneNoteManager noteManager;
    public Transform worldTransform;
    public GameObject bpmLinePrefab;
    public List<EditorSceneBpmLine> lines;

    public void UpdateLines()
    {
        // Insertion sort by x: each note goes after the last one at or before its x, so notes with
        // equal x keep their original order.
        List<EditorSceneBpmNote> bpmNotes = new List<EditorSceneBpmNote>();
        foreach(var note in noteManager.notes)
        {
            if (note.GetType() != typeof(EditorSceneBpmNote)) continue;
            bool isFind = false;
            for(int i = bpmNotes.Count - 1; i >= 0; i--)
            {
                if(bpmNotes[i].transform.localPosition.x <= note.transform.localPosition.x)
                {
                    bpmNotes.Insert(i + 1, (EditorSceneBpmNote)note);
                    isFind = true;
                    break;
                }
            }
            if (!isFind) bpmNotes.Insert(0, (EditorSceneBpmNote)note);
        }
        if (bpmNotes.Count == 0) return;
        int index = 0;
        float bpm = bpmNotes[index].model.bpm;
        float flPerBeat = bpmNotes[index].model.linePerBeat;
        // Width in x of one subdivision; at bpm 120 and 4 lines per beat it is 60/120/4 = 0.125.
        float span = 60f / bpm / flPerBeat;
        float barPointer = 0;
        int beatIndex = 0;
        int lineIndex = 0;
        int maxLine = 1000;
        EditorSceneBpmLine line = null;
        // maxLine caps the pass at 1001 lines even if a small span would need more to reach x 180.
        while(barPointer <= 180f && lineIndex <= maxLine)
        {
            line = null;
            if(lineIndex >= lines.Count)
            {
                line = CreateBpmLine();
                lines.Add(line);
            }
            else
            {
                line = lines[lineIndex];
            }

            Vector3 localPosition = line.transform.localPosition;
            localPosition.x = barPointer;
            line.transform.localPosition = localPosition;

            Vector3 localScale = line.transform.localScale;
            localScale.x = span;
            line.transform.localScale = localScale;

            // Every flPerBeat-th line, counted from the last tempo change, is marked main.
            if(beatIndex % flPerBeat == 0)
            {
                line.isMain = true;
            }
            else
            {
                line.isMain = false;
            }
            beatIndex++;

            if(index < bpmNotes.Count)
            {
                // When this line reaches the next BPM note, adopt its tempo, mark the line main
                // and restart counting; the new span sets the gap after this line, not this line's
                // own width.
                if(line.transform.localPosition.x >= bpmNotes[index].transform.localPosition.x)
                {
                    bpm = bpmNotes[index].model.bpm;
                    flPerBeat = bpmNotes[index].model.linePerBeat;
                    span = 60f / bpm / flPerBeat;
                    index++;
                    line.isMain = true;
                    beatIndex = 1;
                }
            }
            barPointer += span;
            lineIndex++;
        }
        for(int i = lineIndex; i < lines.Count; i++)
        {
            Vector3 pos = lines[i].transform.localPosition;
            pos.x = 10000f;
            lines[i].transform.localPosition = pos;
        }
    }

    EditorSceneBpmLine CreateBpmLine()
    {
        var go = Instantiate(bpmLinePrefab);
        go.name = Constants.bpmLine;
        go.transform.parent = worldTransform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.tag = Constants.Unknown;
        EditorSceneBpmLine comp = go.GetComponent<EditorSceneBpmLine>();
        
        return comp;
    }
}
