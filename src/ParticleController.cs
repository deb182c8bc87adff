/*
 * Wraps one particle system. Init idles Update and stops the system a second later if it is
 * playing. PlayPS moves and starts the system, and Update watches it until it stops;
 * PlayPSNoUpdate starts it without that watch.
 */
using System.Collections;
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    public ParticleSystem ps;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        this.enabled = false;
        StartCoroutine(StopAtInit());
    }

    private IEnumerator StopAtInit()
    {
        yield return new WaitForSeconds(1f);
        if (ps.isPlaying)
            ps.Stop();
        
    }

    public void PlayPS(Vector3 _pos)
    {
        transform.position = _pos;
        // A system that is already playing is only moved, not restarted.
        if (!ps.isPlaying)
        {
            ps.Play();
            this.enabled = true;
        }
    }

    void Update()
    {
        if (!ps.isPlaying)
            this.enabled = false;
    }

    public void PlayPSNoUpdate()
    {
        ps.Play();
    }

    public void StopPS()
    {
        if (ps.isPlaying)
        {
            ps.Stop();
            this.enabled = false;
        }
    }
}
