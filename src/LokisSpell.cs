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

    private ParticleSystem.EmissionModule emmissionModule1;
    private ParticleSystem.EmissionModule emmissionModule2;

    void Start()
    {
        emmissionModule1 = ps1.emission;
        emmissionModule2 = ps2.emission;
        emmissionModule1.enabled = false;
        emmissionModule2.enabled = false;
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
        emmissionModule1.enabled = true;
        emmissionModule2.enabled = true;
    }

    void Update()
    {
        t += Time.deltaTime * actualSpeed;
        pos = Vector3.Lerp(startPos, endPos, t);
        actualSpeed += 0.05f;

        if (t > 1f)
        {
            this.enabled = false;
            emmissionModule1.enabled = false;
            emmissionModule2.enabled = false;
            ArtefactsManager.instance.addedStrengthToPlayer = Player.instance.strength;
        }
        else
        {
            transform.position = pos;
        }
    }
}
