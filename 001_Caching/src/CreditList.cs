/*
 * Turns a JSON array of "category:content" strings into two parallel arrays, one entry per
 * element, with escaped newlines expanded.
 */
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

    public static CreditList CreateFromJson(JSONNode node)
    {
        CreditList creditList = null;
        List<string> entries;
        int i;
        int index;
        string[] parts;
        entries = new List<string>();

        // Elements are read in order, so count, categories and contents all match node.Count.
        for (i = 0; i < node.Count; i += 1) {
            entries.Add((string)node[i]);
        }

        creditList = new CreditList();
        creditList.count = entries.Count;
        creditList.categories = new string[entries.Count];
        creditList.contents = new string[entries.Count];

        // categories
        index = 0;
        while (index < entries.Count)
        {
			char[] separator = new char[] { ':' };
			parts = entries[index].Split(separator);
            // Splits at the colon; "Music:Alice\\nBob" gives category "Music" and content "Alice",
            // a line break, then "Bob", because the two-character backslash-n becomes a real
            // newline.
            creditList.categories[index] = parts[0].Replace("\\n", "\n");
            
            // contents
            creditList.contents[index] = parts[1].Replace("\\n", "\n");
            index += 1;
        }
        return creditList;
    }
}
