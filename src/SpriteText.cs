/*
 * Draws text as one sprite GameObject per letter under this object, wrapping words at
 * maxPixelsPerLine and aligning each finished line. GenerateText destroys every child and then
 * places letters left to right, each at the running advance. When a word overflows, it destroys
 * that word's letters, rewinds the index, and closes and aligns the line. It then continues one
 * row lower. Start localizes the text before the first build, and Update rebuilds whenever text
 * differs from the copy last built.
 */
using VALVAVEL.Atributes;
using System;
using System.Collections.Generic;
using UnityEngine;


public class SpriteText : MonoBehaviour
{
    /// <summary>
    /// Used both for a whole line in parrafo and for the current word in lineActual; spacing is the
    /// summed pixel advance.
    /// </summary>
    private class Line
    {
        public float spacing;
        public List<GameObject> leters = new List<GameObject>();
    }

	[SerializeField]
	private bool localizable;
    [SerializeField]
    private bool forceUpper;

    public int pad = 1;
    public int maxPixelsPerLine = 150;
    public string text;
    public Color color = Color.white;
    /// <summary>
    /// Copy of the text as last generated; Update compares against it.
    /// </summary>
    string _text;
    public enum Alignment
    {
        Left,
        Center,
        Right
    }
    public Alignment alignment;
    /// <summary>
    /// Pixels each wrapped line sits below the one before it.
    /// </summary>
    private const int verticalPad = 9;
    public int order;
    public SpriteFont spriteFont;
    public Material material;
    [Serializable]
    public struct CChar
    {
        public char name;
        public Sprite image;
    }
    private List<Line> parrafo = new List<Line>();

    void Start()
    {
		// LOCALIZAR
		if (localizable) {
            text = LocalizationManager.GetLocalizedText(text);

            if (forceUpper)
            {
                text = text.ToUpper();
            }
        }

        GenerateText();

    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Outlines the wrapping width, shifted left by half of it for centered text to match
        // Align.
        int precentr = (alignment == Alignment.Center ? -(maxPixelsPerLine / 2) : 0);
        Vector3 correcpos = Vector3.right * precentr;
        Vector3 yUp = Vector3.up * 5;
        Gizmos.DrawLine(transform.position +
            yUp + correcpos,
            transform.position +
            Vector3.right * maxPixelsPerLine  +
            yUp + correcpos);

        Gizmos.DrawLine(transform.position -
            yUp + correcpos,
            transform.position +
            Vector3.right * maxPixelsPerLine -
            yUp + correcpos);

        Gizmos.DrawLine(transform.position +
            yUp + correcpos,
            transform.position -
             yUp + correcpos);
         Gizmos.DrawLine(transform.position +
            Vector3.right * maxPixelsPerLine +
            yUp + correcpos,
            transform.position +
            Vector3.right * maxPixelsPerLine -
            yUp + correcpos);
    }
    void Update()
    {
        if (!object.Equals(_text, text))
        {
            GenerateText();
        }
    }
    [Button]
    public void GenerateText()
    {
        RemoveChildren();
        float prexYSpacing = 0;
        int yOffset = 0;
        Line lineActual = new Line();
        parrafo.Clear();
        parrafo.Add(new Line());
        // One more pass after the last letter when the last word overflowed, to wrap it.
        for (int i = 0; i < text.Length || prexYSpacing > maxPixelsPerLine; i++)
        {
            // A single word wider than a whole line can never fit, so generation stops, leaving
            // the letters placed so far.
            if (lineActual.spacing > maxPixelsPerLine)
            {
                Debug.LogWarning("No cabe esta palabra en el espacio designado");
                return;
            }
            if (prexYSpacing > maxPixelsPerLine)
            {
                // Moves back to the space before the overflowing word, so the loop's i++ lands on
                // the word's first letter.
                i -= lineActual.leters.Count + 1;
                foreach (var item in lineActual.leters)
                {
                    parrafo[parrafo.Count - 1].leters.Remove(item);
                    DestroyImmediate(item);
                }
                // With a running advance of 160, a 30-pixel word and pad 1, the closed line is 160
                // - 30 - 3 = 127 wide.
                parrafo[parrafo.Count - 1].spacing = prexYSpacing - lineActual.spacing - (2 + pad);
                Align(parrafo[parrafo.Count - 1]);
                parrafo.Add(new Line());
                yOffset += 1;
                prexYSpacing = 0;
                lineActual = new Line();
                // A negative index means the word began the text, so there is no earlier space to
                // resume from.
                if (i < 0) return;
                continue;
            }
            if (Char.IsWhiteSpace(text[i]))
            {
                lineActual = new Line();

                // A space advances 2 pixels plus pad and ends the current word.
                prexYSpacing += 2 + pad;
                continue;
            }

            SpriteFont.CChar cchar = spriteFont.GetCChar(text[i]);

            // Characters missing from the font fall back to the '?' sprite.
            Sprite sprite = cchar.image ?? spriteFont.GetSprite('?');

            GameObject letterObj = new GameObject(text[i].ToString());
            lineActual.leters.Add(letterObj);
            parrafo[parrafo.Count - 1].leters.Add(letterObj);
            // Hidden letters are still children, so RemoveChildren destroys them on the next
            // build.
            letterObj.hideFlags = HideFlags.HideInHierarchy;
            letterObj.transform.parent = transform;
            // Adding half the width places the letter's center half its width past the advance.
            letterObj.transform.localPosition = new Vector3(sprite.rect.width / 2 + prexYSpacing, yOffset * -verticalPad, 0);
            prexYSpacing += sprite.rect.width + pad;
            lineActual.spacing += sprite.rect.width + pad;
            SpriteRenderer renderer = letterObj.AddComponent<SpriteRenderer>();
            renderer.material = material;
            renderer.sprite = sprite;
            renderer.color = spriteFont.SetColor(cchar, color);
            renderer.sortingOrder = order;
        }
        // The last line holds no overflow, so its width is the full running advance.
        parrafo[parrafo.Count - 1].spacing = prexYSpacing;
        Align(parrafo[parrafo.Count - 1]);
        // Recorded only after a complete build; an early return leaves it stale, so Update
        // rebuilds on the next frame.
        _text = text;

    }

    [Button]
    public void RemoveChildren()
    {
        // Children are visited from last to first because destroying one shifts the indices of
        // those after it.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }

    private void Align(Line line)
    {
        float spacings = line.spacing;
        int halfWidths = 0;
        float evenPad = 0;
        switch (alignment)
        {
            case Alignment.Center:
                halfWidths = -1;
                // For a width of 40, centered letters move by -(20 + 0.5) = -20.5, and
                // right-aligned letters move by -40.
                evenPad = (Math.Abs(spacings % 2) < float.Epsilon ? .5f : 0);
                break;
            case Alignment.Right:
                halfWidths = -2;
                break;
            default:
                break;
        }
        for (int i = line.leters.Count - 1; i >= 0; i--)
        {
            line.leters[i].transform.Translate((spacings / 2 + evenPad) * halfWidths, 0, 0);
        }
    }
}
