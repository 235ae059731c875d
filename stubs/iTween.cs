// Stand-in for the iTween tweening library: MoveBy only, linear, then the "oncomplete" message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear
	}

	public float time;
	private Vector3 start;
	private Vector3 amount;
	private float elapsed;
	private string oncomplete;
	private GameObject oncompletetarget;
	private bool finished;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>
	/// Moves the target by "x", "y" and "z" over "time" seconds.
	/// </summary>
	public static void MoveBy(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.start = target.transform.localPosition;
		tween.amount = new Vector3(Number(args["x"]), Number(args["y"]), Number(args["z"]));
		tween.time = Number(args["time"]);
		tween.oncomplete = args["oncomplete"] as string;
		tween.oncompletetarget = args["oncompletetarget"] as GameObject ?? target;
	}

	private static float Number(object value) => value == null ? 0f : Convert.ToSingle(value);

	/// <summary>
	/// With time 0 the move finishes at once.
	/// </summary>
	void Update()
	{
		if (finished)
			return;
		elapsed += Time.deltaTime;
		float part = time <= 0f ? 1f : Mathf.Clamp(elapsed / time, 0f, 1f);
		transform.localPosition = start + amount * part;
		if (part < 1f)
			return;
		finished = true;
		if (oncomplete != null)
			oncompletetarget.SendMessage(oncomplete);
		Destroy(this);
	}
}
