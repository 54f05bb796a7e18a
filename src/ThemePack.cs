/*
 * Asset holding the themes that stages select by index.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ThemePack : ScriptableObject
{
    public string title;
    public List<Theme> themeList = new List<Theme>();
}
