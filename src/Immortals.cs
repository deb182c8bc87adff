/*
 * Keeps its GameObject alive across scene loads from Awake onward.
 */
using UnityEngine;

public class Immortals : MonoBehaviour
{
    void Awake () 
    {
        DontDestroyOnLoad(gameObject);
    }
}
