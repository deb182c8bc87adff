/*
 * Initializes Unity Ads at startup, when supported, using the Android ID and test-mode flag.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {
	public string androidID;
	public string iosID;
	public bool enableTestMode = true;

	void Start () {
		if (Advertisement.isSupported) {
			Advertisement.Initialize(androidID, enableTestMode);
		}
	}
}
