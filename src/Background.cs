/*
 * Moves the object vertically with device tilt: acceleration z, clamped to -1..1 and smoothed over
 * half a second, is scaled by -1.7.
 */
using UnityEngine;

public class Background : MonoBehaviour {
	private float current;
	private float currentVelocity;
   
	void Update()
	{
		float target = Mathf.Clamp(Input.acceleration.z, -1f, 1f);
		
		current = Mathf.SmoothDamp(current, target, ref currentVelocity, 0.5f);
		
		transform.position = new Vector3(0f, current * -1.7f , 0f);
	}
}
