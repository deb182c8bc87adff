/*
 * Drifts an object right at a random 10 to 20 units per second; once local x passes 400 it is sent
 * to a random point left of view with a new speed.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    private Vector3 pos;
    private float speed;
    private float speedFrom = 10f;
    private float speedTo = 20f;

    // Use this for initialization
    void Start()
    {
        pos = transform.localPosition;
        speed = Random.Range(speedFrom, speedTo);
    }

    // Update is called once per frame
    void Update()
    {
        pos.x += (Time.deltaTime * speed);
        transform.localPosition = pos;
        if (pos.x > 400)
        {
            pos = new Vector3(Random.Range(-600f, -400f), Random.Range(-490f, -460f), 0f);
            speed = Random.Range(speedFrom, speedTo);
        }
    }
}
