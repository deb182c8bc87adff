/*
 * Fills a progress bar image from empty to full over a set time. Go restarts it, Update adds
 * deltaTime over duration to fillAmount, and Finish, which can also be called early, pins the bar
 * full and stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingProgress : MonoBehaviour
{
    public Image progressBar;

    private float duration;
    private float t;


    public void Go(float _duration)
    {
        duration = _duration;
        t = 0f;
        this.enabled = true;
    }

    private void Update()
    {
        t += Time.deltaTime / duration;
        progressBar.fillAmount = t;

        if (t > 1f)
        {
            Finish();
        }
    }

    public void Finish()
    {
        progressBar.fillAmount = 1f;
        this.enabled = false;
    }
}
