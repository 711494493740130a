/*
 * Pulses an image's alpha with a sine of time, so it is visible for half of each cycle and
 * transparent for the other half; reverse swaps the halves.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlowAnimation : MonoBehaviour
{
	public Image image;
	public float speed = 1.0f;
	public bool reverse = false;
	public bool randomSpeed = false;
	Color color;
	float alpha;
	float sin;

	void Start()
	{
		alpha = 0.0f;
		color = image.color;
		color.a = alpha;
		image.color = color;
		if (randomSpeed) {
			// The random range runs from 1 to max(speed, 1) + 0.1; for example, speed 3 gives 1 to
			// 3.1.
			float rMax = (speed > 1.0f) ? speed : 1.0f;
			rMax += 0.1f;
			speed = UnityEngine.Random.Range(1.0f, rMax);
		}
	}

	void Update ()
	{
		sin = Mathf.Sin (Time.time * speed) * (reverse ? -1 : 1);
		alpha = Mathf.Clamp01(sin);
		color.a = alpha;
		image.color = color;
	}

}
