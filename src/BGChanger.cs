/*
 * Cycles a two-layer gradient background through a palette of colors and matching sprites. Start
 * fills bgs[0] and its sprites, then bgs[1] and sprNext, from four consecutive palette slots. Once
 * isGaming is set, Update plays the layers' alpha tweens forward at 14 seconds and in reverse at
 * 28 seconds. FinishedTween refills whichever layer is at zero alpha with the next two slots. The
 * static colorIndex carries the palette position across instances.
 */
using UnityEngine;

public class BGChanger : MonoBehaviour {
    public UISprite[] bgs;
    public Color[] colorss;
    public UISprite[] textures;
    public UISprite[] sprites;
    public UISprite[] sprNext;
    /// <summary>
    /// Static, so the palette position survives when a new instance starts; it wraps on
    /// colorss.Length and also indexes textures, so textures needs at least as many entries.
    /// </summary>
    private static int colorIndex = 0;
    private int currentIndex;
    /// <summary>
    /// Seconds of play since the last cycle reset; advanced only while isGaming is true.
    /// </summary>
    private float replayTimer;
    /// <summary>
    /// Lets the forward tweens start once per cycle rather than on every frame after 14 seconds.
    /// </summary>
    private bool needPlay = true;
    public static bool isGaming;

    // Use this for initialization
    void Start () {
        // Example with three colors and colorIndex 0: the four slots used are 0, 1, 2, 0, leaving
        // colorIndex at 1 for the next refill.
        isGaming = false;
        bgs[0].gradientTop = colorss[colorIndex];
        sprites[0].spriteName = textures[colorIndex].spriteName;
        // The left sprite takes its texture's width and height through its right and top anchors;
        // the right sprite mirrors this with a negative left anchor.
        sprites[0].rightAnchor.absolute = (int)textures[colorIndex].localSize.x;
        sprites[0].topAnchor.absolute = (int)textures[colorIndex].localSize.y;
        colorIndex++;
        if(colorIndex >= colorss.Length)
            colorIndex = 0;
        bgs[0].gradientBottom = colorss[colorIndex];
        sprites[1].spriteName = textures[colorIndex].spriteName;
        sprites[1].leftAnchor.absolute = -(int)textures[colorIndex].localSize.x;
        sprites[1].topAnchor.absolute = (int)textures[colorIndex].localSize.y;
        colorIndex++;
        if(colorIndex >= colorss.Length)
            colorIndex = 0;
        bgs[1].gradientTop = colorss[colorIndex];
        sprNext[0].spriteName = textures[colorIndex].spriteName;
        sprNext[0].rightAnchor.absolute = (int)textures[colorIndex].localSize.x;
        sprNext[0].topAnchor.absolute = (int)textures[colorIndex].localSize.y;
        colorIndex++;
        if(colorIndex >= colorss.Length)
            colorIndex = 0;
        bgs[1].gradientBottom = colorss[colorIndex];
        sprNext[1].spriteName = textures[colorIndex].spriteName;
        sprNext[1].leftAnchor.absolute = -(int)textures[colorIndex].localSize.x;
        sprNext[1].topAnchor.absolute = (int)textures[colorIndex].localSize.y;
        colorIndex++;
        if(colorIndex >= colorss.Length)
            colorIndex = 0;

        // isGaming was cleared above, so all four sprites start hidden until Update sees play
        // begin.
        sprites[0].gameObject.SetActive(isGaming);
        sprites[1].gameObject.SetActive(isGaming);
        sprNext[0].gameObject.SetActive(isGaming);
        sprNext[1].gameObject.SetActive(isGaming);
    }
    
    // Update is called once per frame
    void Update () {
        if (isGaming) {
            sprites[0].gameObject.SetActive(true);
            sprites[1].gameObject.SetActive(true);
            sprNext[0].gameObject.SetActive(true);
            sprNext[1].gameObject.SetActive(true);
            this.replayTimer += Time.deltaTime;
            if (this.replayTimer > 14f) {
                if (this.needPlay) {
                    bgs[0].GetComponent<TweenAlpha>().PlayForward();
                    bgs[1].GetComponent<TweenAlpha>().PlayForward();
                    this.needPlay = false;
                }
                // Nested in the 14-second branch, so from 14 to 28 seconds only the forward play
                // happens; past 28 the reverse plays, needPlay is rearmed and the timer restarts.
                if (this.replayTimer > 28f) {
                    bgs[0].GetComponent<TweenAlpha>().PlayReverse();
                    bgs[1].GetComponent<TweenAlpha>().PlayReverse();
                    this.needPlay = true;
                    this.replayTimer = 0f;
                }
            }
        }
    }
    
    /// <summary>
    /// Refills the fully transparent layer so its change cannot be seen; the tween argument is
    /// unused, and bgs[1]'s layer is refilled whenever bgs[0] has any alpha other than zero.
    /// </summary>
    public void FinishedTween(TweenAlpha tween) {
        if(bgs[0].alpha == 0) {
            bgs[0].gradientTop = colorss[colorIndex];
            sprites[0].spriteName = textures[colorIndex].spriteName;
            sprites[0].rightAnchor.absolute = (int)textures[colorIndex].localSize.x;
            sprites[0].topAnchor.absolute = (int)textures[colorIndex].localSize.y;
            colorIndex++;
            if(colorIndex >= colorss.Length)
                colorIndex = 0;
            bgs[0].gradientBottom = colorss[colorIndex];
            sprites[1].spriteName = textures[colorIndex].spriteName;
            sprites[1].leftAnchor.absolute = -(int)textures[colorIndex].localSize.x;
            sprites[1].topAnchor.absolute = (int)textures[colorIndex].localSize.y;
            colorIndex++;
            if(colorIndex >= colorss.Length)
                colorIndex = 0;
        } else {
            bgs[1].gradientTop = colorss[colorIndex];
            sprNext[0].spriteName = textures[colorIndex].spriteName;
            sprNext[0].rightAnchor.absolute = (int)textures[colorIndex].localSize.x;
            sprNext[0].topAnchor.absolute = (int)textures[colorIndex].localSize.y;
            colorIndex++;
            if(colorIndex >= colorss.Length)
                colorIndex = 0;
            bgs[1].gradientBottom = colorss[colorIndex];
            sprNext[1].spriteName = textures[colorIndex].spriteName;
            sprNext[1].leftAnchor.absolute = -(int)textures[colorIndex].localSize.x;
            sprNext[1].topAnchor.absolute = (int)textures[colorIndex].localSize.y;
            colorIndex++;
            if(colorIndex >= colorss.Length)
                colorIndex = 0;
        }
    }
}
