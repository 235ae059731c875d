/*
 * Initializes GameAnalytics, creates the persistent Global prefab if none exists yet, then
 * destroys its own object.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class GlobalInstantizer : MonoBehaviour {
	public Transform globalPrefab;

	void Awake () {
		GameAnalytics.Initialize();
		if (Global.instance == null) {
			Transform inst = Global.Instantiate (globalPrefab);
			Global.DontDestroyOnLoad (inst);
		}
		Global.Destroy (gameObject);
	}
}
