/*
 * Shows the player's lead over the opponent as a signed percentage made of character sprites. Each
 * frame it takes the difference between the score counter's percentages, or the public value when
 * no counter is set, and scales it to hundredths. It rebuilds the text only when that number
 * changes. The characters are laid out left to right by their widths and tinted green for a lead
 * or tie and red for a deficit.
 */
using System.Text;
using UnityEngine;

public class GameSceneLeadingDisplay : MonoBehaviour
{
    public GameSceneScoreCounter scoreCounter;
    public float value;

    private int data;
    private int displayingData;
    public SpriteRenderer[] spriteRenderers;
    public Sprite[] charSprites;
    public float[] charWidths;
    private Vector3 tempPos;
    private Color tempColor;
    private StringBuilder stringBuilder = new StringBuilder();

    private void Update()
    {
        if (scoreCounter != null) value = scoreCounter.percentage - scoreCounter.foePercentage;

        // For example, a value of -0.0537 rounds to -5, which is rebuilt as "-0.05%".
        data = Mathf.RoundToInt(value * 100f);
        if (displayingData != data) UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        displayingData = data;
        stringBuilder.Remove(0, stringBuilder.Length);
        stringBuilder.Append(data >= 0 ? '+' : '-');
        // The sign is already written, so the number is made positive here, while displayingData
        // keeps the signed value that picks the colour.
        if (data < 0) data *= -1;
        stringBuilder.Append(data / 100);
        stringBuilder.Append('.');
        // Pads the fraction to two digits, so 3 hundredths shows as .03.
        if (data % 100 < 10) stringBuilder.Append('0');
        stringBuilder.Append(data % 100);
        stringBuilder.Append('%');

        // Layout starts at x = 1.5 for every rebuild.
        tempPos.x = 1.5f;
        tempColor.a = 1f;
        if (displayingData >= 0)
        {
            tempColor.r = 0f;
            tempColor.g = 1f;
            tempColor.b = 0f;
        }
        else
        {
            tempColor.r = 1f;
            tempColor.g = 0.1922f;
            tempColor.b = 0.2902f;
        }

        for (int i = 0; i < stringBuilder.Length; ++i)
        {
            char c = stringBuilder[i];
            int character = 0;
            // Digits map to sprite indices 0–9, and the symbols + - . % map to 10–13.
            if (char.IsDigit(c)) character = c - 48;
            else if (c == '+') character = 10;
            else if (c == '-') character = 11;
            else if (c == '.') character = 12;
            else if (c == '%') character = 13;

            spriteRenderers[i].sprite = charSprites[character];
            spriteRenderers[i].color = tempColor;
            // Each character is centred half its width past the end of the previous one.
            float halfWidth = charWidths[character] / 2f;
            tempPos.x += halfWidth;
            spriteRenderers[i].transform.localPosition = tempPos;
            tempPos.x += halfWidth;
        }

        // Renderers past the text length are blanked, so a shorter string leaves no old characters
        // behind.
        for (int i = stringBuilder.Length; i < spriteRenderers.Length; ++i) spriteRenderers[i].sprite = null;
    }
}
