/*
 * A property attribute holding an optional sub-path, stored with a leading directory separator.
 */
using System.IO;
using UnityEngine;

public class PrefabDropdownAttribute : PropertyAttribute
{
    public string addtionalPath;
    public string propertyType;

    public PrefabDropdownAttribute()
    {
        addtionalPath = string.Empty;
    }
    public PrefabDropdownAttribute(string path)
    {
        // An empty path leaves addtionalPath null, whereas the parameterless constructor sets an
        // empty string.
        if (path.Length > 0)
        {
            addtionalPath = Path.DirectorySeparatorChar + path;
        }
    }
}
