/*
 * Flies a pair of particle emitters from one transform's position to another's, speeding up as it
 * goes, then hands the player's strength to ArtefactsManager. Start mutes emission and idles the
 * component. Go places it at the start and turns emission and Update on.
 */
using UnityEngine;

public class LokisSpell : MonoBehaviour
{
    public float speed = 3f;
    public ParticleSystem ps1;
    public ParticleSystem ps2;
    
    private Vector3 pos;
    private Vector3 startPos;
    private Vector3 endPos;
    private float t;
    private float actualSpeed;

    /// <summary>
    /// EmissionModule is a handle into its particle system, so setting enabled on these stored
    /// copies changes the systems themselves.
    /// </summary>
    private ParticleSystem.EmissionModule emissionModule1;
    private ParticleSystem.EmissionModule emissionModule2;

    void Start()
    {
        emissionModule1 = ps1.emission;
        emissionModule2 = ps2.emission;
        emissionModule1.enabled = false;
        emissionModule2.enabled = false;
        this.enabled = false;
    }

    public void Go(Transform _startTransform, Transform _endTransform)
    {
        pos = startPos = _startTransform.position;
        endPos = _endTransform.position;
        t = 0f;
        actualSpeed = speed;
        transform.position = pos;
        this.enabled = true;
        emissionModule1.enabled = true;
        emissionModule2.enabled = true;
    }

    void Update()
    {
        t += Time.deltaTime * actualSpeed;
        pos = Vector3.Lerp(startPos, endPos, t);
        // actualSpeed grows by 0.05 on each Update call, so the rate of progress rises with every
        // frame drawn.
        actualSpeed += 0.05f;

        if (t > 1f)
        {
            this.enabled = false;
            emissionModule1.enabled = false;
            emissionModule2.enabled = false;
            ArtefactsManager.instance.addedStrengthToPlayer = Player.instance.strength;
        }
        else
        {
            transform.position = pos;
        }
    }
}
