/*
 * Makes the image ignore raycast hits on pixels with alpha below AlphaThreshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetAlphaThreshold : MonoBehaviour
{
    public Image image;
    public float AlphaThreshold = 0.1f;

    void Start()
    {
        image.alphaHitTestMinimumThreshold = AlphaThreshold;
    }
}
