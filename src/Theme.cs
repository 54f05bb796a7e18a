/*
 * Serializable look of one stage theme: textures, sprites and colors. The defaults are light blue
 * backgrounds, a warm light color and a brown frame.
 */
using UnityEngine;

[System.Serializable]
public class Theme
{
    public string title;

    public int index;

    public Texture2D texture;
    public Sprite illustration;
    public Sprite background;

    public Color sandColor = new Color(1, 1, 1, 1);
    public Color backgroundColor1 = new Color(177 / 255f, 221 / 255f, 254 / 255f);
    public Color backgroundColor2 = new Color(177 / 255f, 221 / 255f, 254 / 255f);
    public Color lightColor = new Color(254 / 255f, 251 / 255f, 226 / 255f);
    public Color frameColor = new Color(116 / 255f, 82 / 255f, 49 / 255f);
}
