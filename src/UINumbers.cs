/*
 * Renders an integer as a row of digit sprites placed leftward so the last digit ends at this
 * object's origin. Sprites are reused between calls, and the ones a shorter number does not need
 * are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a number as a row of digit sprites that ends at this object's position.
/// </summary>
public class UINumbers : MonoBehaviour
{
    public string spritePrefix = "num_";
    public int digitWidth = 40;

    private List<UISprite> _digits = new List<UISprite>();

    public int TotalWidth { get; private set; }

    public void Initialize(int number)
    {
        string text = number.ToString();
        // Sprites are only ever added, so the pool grows to the length of the longest number
        // shown.
        while (_digits.Count < text.Length)
        {
            var digit = new GameObject("digit" + _digits.Count);
            digit.transform.parent = transform;
            _digits.Add(digit.AddComponent<UISprite>());
        }

        for (int i = 0; i < _digits.Count; i++)
        {
            _digits[i].gameObject.SetActive(i < text.Length);
            if (i >= text.Length)
            {
                continue;
            }

            _digits[i].spriteName = spritePrefix + text[i];
            _digits[i].width = digitWidth;
            // Digit i sits (i - length) widths from the origin: for 305 at width 40, the x
            // positions are -120, -80 and -40.
            _digits[i].transform.localPosition = new Vector3((i - text.Length) * digitWidth, 0, 0);
        }

        TotalWidth = text.Length * digitWidth;
    }
}
