/*
 * Pooled effect entry that wraps either a ParticleSystem or an Animation together with its
 * Transform. Play runs a coroutine hosted on ObjectPoolManager, since this plain class cannot
 * start coroutines itself, and marking the entry reusable stops its particle.
 */
using System.Collections;
using UnityEngine;

public class EffectPoolObject
{
    bool _isReusable = false;
    public Transform Transform;    

    public EffectPoolObject(ParticleSystem particle, Animation animation, Transform tr, enumParticleType type)
    {
        Particle = particle;
        Anim = animation;
        Transform = tr;
        Type = type;
    }

    public ParticleSystem Particle { get; private set; }
    public Animation Anim { get; private set; }
    public enumParticleType Type { get; set; }

    public bool IsReusable
    {
        get { return _isReusable; }
        set
        {
            _isReusable = value;
            if (_isReusable)
            {
                if (Particle != null)
                {
                    Particle.Stop();
                }
                
            }
        }
    }

    public Vector3 Position { set { Transform.position = value; } }

    public void Play()
    {
       ObjectPoolManager.Instance.StartCoroutine(PlayParticle());
    }

    IEnumerator PlayParticle()
    {
        // A particle takes precedence, so the animation is only played when Particle is null.
        if (Particle!=null)
        {
            Particle.Play();
            // Looping effects end the routine at once, since there is no finish to wait for.
            if (Particle.main.loop == true)
            {
                yield break;  
            }

            yield return new WaitForSeconds(Particle.main.duration);

            
        }
        else if (Anim != null)
        {
            Anim.Play();
            if (Anim.clip.isLooping == true)
            {
                yield break;
            }

            yield return new WaitForSeconds(Anim.clip.length);

            // Once a non-looping animation finishes, the effect is detached from its parent.
            Transform.parent = null;
            
        }

        
    }


}
