/*
 * Shows text on a TextMesh and destroys its object one second after Start.
 */
using UnityEngine;

public class BubbleText : MonoBehaviour {
	public TextMesh textMesh;

    public string Text
    {
        set { textMesh.text = value; }
    }

	void Start()
	{
		Destroy(gameObject, 1f);
	}
}
