/*
 * Maps characters to sprites for sprite-drawn text. Lookups are linear searches, and a character
 * missing from the list yields a default entry with a null image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

[System.Serializable]
public class SpriteFont : ScriptableObject
{
    [System.Serializable]
    public struct CChar
    {
        public char name;
        public Sprite image;
        public bool staticColor;
    }

    public List<CChar> chars;

    public Sprite GetSprite(char c)
    {
        return chars.Find(x => x.name == c).image;
    }

    public CChar GetCChar(char c)
    {
        return chars.Find(x => x.name == c);
    }

    public Color SetColor(CChar cchar, Color color)
    {
        // Entries marked static keep their sprite's own colors because they are tinted white.
        return cchar.staticColor ? Color.white : color;
    }
}
