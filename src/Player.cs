/*
 * Drives the one-button player. Each click, or GameManager's gameStart flag, sets an upward speed
 * that shrinks every frame, and each jump adds to a static score mirrored into UserInfo.CurScore.
 * Touching a "map" collider ends the game, holds the pause through bPlaying and fades the sprite
 * out; touching field objects collects jewels or capsules.
 */
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour
{
    float gravity;
    public const float _jump_speed=0.12f;
    public static float jump_speed
    {
        get { return _jump_speed; }
    }
    static float _jump_accell=0.003f;
    public static float jump_accell
    {
        // The value is scaled by frame time on each read. The setter stores value × 0.33, so
        // setting 1 gives 0.33 per second.
        get { return _jump_accell * Time.deltaTime;  }
        set { _jump_accell = value * 0.003f * 110 ; }
    }
    /// <summary>
    /// These are static, so they survive scene reloads; Start resets both.
    /// </summary>
    public static int score;
    public static bool bPlaying = false;

    public int gainJewelValue;
    UIField uiField;
    private float _waitTime = 0.1f;
    private float _fadeTime = 0.5f;
    private bool bEffectCreate = true;
    void Awake()
    {
        if (uiField == null)
        {
            uiField = SingletonGameObject<UIManager>.Instance.GetCurUI() as UIField;
            if(uiField == null)
            {
                return;
            }
        }
    }
    // Use this for initialization
    void Start()
    {
        
        score = 0;
        bPlaying = false;
    }

    // Update is called once per frame
    void Update()
    {
        // bPlaying is set when the player hits the map, and it keeps forcing Pause every frame
        // until something clears it.
        if (Player.bPlaying == true)
        {
            SingletonGameObject<GameManager>.Instance.gs = GameState.Pause;
            return;
        }
        if(SingletonGameObject<GameManager>.Instance.gs == GameState.Play)
        {
            gravity -= jump_accell;
            // gameStart triggers the first jump without a click, and it is cleared at once so it
            // fires only once.
            if (Input.GetMouseButtonDown(0)  || SingletonGameObject<GameManager>.Instance.gameStart)
            {
                SingletonGameObject<GameManager>.Instance.gameStart = false;
                SingletonGameObject<SoundManager>.Instance.PlayEffectSound(enumSoundSource.popup_1,0.8f);

                DoJump();
                // If no UIField is current yet, the frame ends here: the jump is set, but no point
                // is scored and no movement is applied.
                if (uiField == null)
                {
                    uiField = SingletonGameObject<UIManager>.Instance.GetCurUI() as UIField;
                    if (uiField == null)
                    {
                        return;
                    }
                }
                score++;
                uiField.SetGainScore(score);
                UserInfo.CurScore = score;
            }

            transform.Translate(0, gravity, 0);
        }
    }

    void DoJump()
    {
        gravity = jump_speed;
    }

    

    /// <summary>
    /// Waits 0.1 s, then fades the child sprite's alpha from 1 to 0 over 0.5 s.
    /// </summary>
    IEnumerator disappear()
    {
        float elapsedTime = 0.0f;
        SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
        Color color = sr.color;
        yield return new WaitForSeconds(_waitTime);
        while (elapsedTime < _fadeTime)
        {
            yield return new WaitForEndOfFrame();
            elapsedTime += Time.deltaTime;
            color.a = 1 - Mathf.Clamp01(elapsedTime / _fadeTime);

            // Fires once. For example, at elapsedTime 0.36 s the alpha is 1 − 0.72 = 0.28, which
            // spawns the touch effect; bEffectCreate then blocks repeats.
            if (color.a < 0.3 && bEffectCreate == true)
            {
                bEffectCreate = false;
                // A NullReferenceException, such as one raised when Camera.main is null, is caught
                // so the fade still completes.
                try
                {
               
                // The point 0.5 above the player goes from main camera world space to screen
                // space, then to UI camera world space with z set to 0.
                Vector3 result = new Vector3(transform.position.x, transform.position.y + 0.5f, 0);      
                Vector3 target = Camera.main.WorldToScreenPoint(result);                            
                Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(target);
                worldPos = new Vector3(worldPos.x, worldPos.y, 0);                
                ObjectPoolManager.Instance.PlayEffect(enumParticleType.touchEffect, worldPos);
                }
        catch (System.NullReferenceException)
                {
                    
                }

            }

            sr.color = color;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Once the game is paused, further contacts are ignored, so the end sequence runs only
        // once.
        if(SingletonGameObject<GameManager>.Instance.gs == GameState.Pause)
        {
            return;
        }
        if (other.tag.Equals("map"))
        {
            // Quit then sets End; after that, Update keeps forcing Pause while bPlaying is true.
            SingletonGameObject<GameManager>.Instance.gs = GameState.Pause;
            bPlaying = true;
            Quit();
            StartCoroutine(disappear());
            
        }

        if (other.tag.Equals("fieldObject"))
        {
            ObjectBase ob = other.GetComponent<ObjectBase>();
            if (ob == null)
            {
                return;
            }

            switch (ob.objType)
            {   
                case ObjectType.None:
                    break;
                case ObjectType.Jewel:

                    Jewel jw = ob as Jewel;

                    // The running total grows by ItemValue; the UI receives this single value,
                    // while UserInfo stores the total.
                    gainJewelValue += DataLoader.t_item[jw.ObjectCode].ItemValue;
                    SingletonGameObject<SoundManager>.Instance.PlayEffectSound(
                        enumSoundSource.obtain_Jewel,0.2f);
                    uiField.SetGainJewel(DataLoader.t_item[jw.ObjectCode].ItemValue);
                    UserInfo.CurGainJewel = gainJewelValue;
                    
                    Destroy(other.gameObject);
                    break;

                case ObjectType.Item:
                    SingletonGameObject<SoundManager>.Instance.PlayEffectSound(
                        enumSoundSource.obtain_Capsule, 0.8f);
                    Capsule cp = ob as Capsule;

                    cp.ScaleDown();
                    // The capsule is hidden rather than destroyed so that its ScaleDown coroutine
                    // can finish on it.
                    cp.GetComponent<Renderer>().enabled = false;
                    break;
                default:                
                    break;
            }
        }
    }

    

    public void Quit()
    {
        SingletonGameObject<GameManager>.Instance.gs = GameState.End;
        SingletonGameObject<SoundManager>.Instance.StopBgm();
        SingletonGameObject<GameManager>.Instance.GameQuit();        
    }
}
