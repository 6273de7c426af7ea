using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreditList : Model
{
    public int count;
    public string[] categories;
    public string[] contents;

    public CreditList()
    {
    }

    /// <summary>
    /// Expects a JSON array of strings shaped "category:content", one per credit line.
    /// </summary>
    public static CreditList CreateFromJson(JSONNode node)
    {
        CreditList creditList = null;
        List<string> list;
        int num;
        int index;
        string[] array;
        list = new List<string>();

        for (num = 0; num < node.Count; num += 1) {
            list.Add((string)node[num]);
        }

        creditList = new CreditList();
        creditList.count = list.Count;
        creditList.categories = new string[list.Count];
        creditList.contents = new string[list.Count];

        // categories
        index = 0;
        while (index < list.Count)
        {
			char[] separator = new char[] { ':' };
			// Splits on every colon, so only the first two pieces are kept. "Art:A:B" gives
			// category "Art" and content "A".
			array = list[index].Split(separator);
            // Turns the two characters backslash and n sent by the server into a real line break.
            creditList.categories[index] = array[0].Replace("\\n", "\n");
            
            // contents
            creditList.contents[index] = array[1].Replace("\\n", "\n");
            index += 1;
        }
        return creditList;
    }
}
