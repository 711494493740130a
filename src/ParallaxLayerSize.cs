/*
 * Inspector-set size of a parallax layer; TestParallaxScaler reads it through x and y.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using BranoVex.Util;
using UnityEngine;

public class ParallaxLayerSize : MonoBehaviour
{
	public Vector2 size;

	public float x
	{
		get
		{
			return size.x;
		}
	}
	public float y
	{
		get
		{
			return size.y;
		}
	}
}
