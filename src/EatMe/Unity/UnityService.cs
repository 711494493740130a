/*
 * A scene component whose Awake is empty, so it adds no behavior.
 */
using UnityEngine;

namespace EatMe.Unity
{
	public class UnityService : MonoBehaviour 
	{
		private void Awake()
		{

		}
	}
}
