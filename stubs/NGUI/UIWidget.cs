// Stand-in for NGUI's widgets: UIWidget, UISprite, UILabel, UIAtlas and NGUIText (the NGUI plug-in is not available here).
using System;
using UnityEngine;

/// <summary>
/// A rectangle of width x height centred on its transform, with a colour. Nothing is drawn.
/// </summary>
public class UIWidget : MonoBehaviour
{
    public class AnchorPoint
    {
        public int absolute;
    }

    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public Vector2 localSize
    {
        get { return new Vector2(width, height); }
    }

    /// <summary>
    /// Sets the size and places the centre so that the rectangle's lower-left corner is at (x, y).
    /// </summary>
    public void SetRect(float x, float y, float width, float height)
    {
        this.width = (int)Math.Floor(width + 0.5f);
        this.height = (int)Math.Floor(height + 0.5f);
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(x + this.width * 0.5f, y + this.height * 0.5f, pos.z);
    }

    // Anchors are not laid out and sprites have no pixel sizes here, so these change nothing.
    public void UpdateAnchors()
    {
    }

    public void MakePixelPerfect()
    {
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public UIAtlas atlas;
    public Color gradientTop = Color.white;
    public Color gradientBottom = Color.white;
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
}

public class UIAtlas : MonoBehaviour
{
}

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }
}
