// Stand-in for NGUI's UIPanel, UIProgressBar and UIGrid (the NGUI plug-in is not available here).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth;
}

public class UIProgressBar : MonoBehaviour
{
    public float value = 1f;
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>
    /// Places the active children in child order on a grid from (0, 0), rightwards and downwards;
    /// a line holds maxPerLine cells (0 = no limit). Vertical fills columns instead of rows.
    /// </summary>
    public void Reposition()
    {
        int x = 0;
        int y = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            float z = t.localPosition.z;
            if (arrangement == Arrangement.Horizontal)
            {
                t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
            }
            else
            {
                t.localPosition = new Vector3(cellWidth * y, -cellHeight * x, z);
            }
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
