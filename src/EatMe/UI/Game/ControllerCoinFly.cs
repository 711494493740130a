/*
 * Flies a coin along a three-point curved iTween path from a start to an end position, with a
 * random delay, duration and arc height. StartFlying places the coin, builds the path from that
 * position and starts the tween; iTween calls StopAnimation by name when done, which marks the
 * state completed. The path is also drawn as a gizmo.
 */
using EatMe.Scripts.Util;
using System.Collections;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace EatMe.UI.Game {

	public class ControllerCoinFly : MonoBehaviour {

		private AnimationState animationState;
		private Vector3[] path;
		private bool isNegativePath;
		private Vector3 moveTowards = Vector3.zero;

		private float animationDuration = 0.75f;
		private float variance = 40;


        private void Awake() {
            iTween.Init(gameObject);
        }


        public void StartFlying(Vector3 startPosition,Vector3 endPosition,bool isNegativePath) {
            // Z is flattened before the position is applied, so the coin starts on the z = 0
            // plane.
            startPosition.z = 0;
            transform.position = startPosition;
			moveTowards = endPosition;
			this.isNegativePath = isNegativePath;
            CreateAnimationPath();
            StartAnimation();
		}
        

		private void CreateAnimationPath() {
            path = new Vector3[3];
			path[0] = transform.localPosition;
			// The middle point sits 80% of the way from the start to the end before its height is
			// offset.
			path[1] = iTween.PointOnPath(	new Vector3[]{transform.localPosition,moveTowards}
										,	0.8f);
			// With variance 40, a negative path dips 0 to 20 units, otherwise the arc rises 60 to
			// 120 units.
			path[1].y += isNegativePath ? Random.Range(-variance*0.5f,0) : Random.Range(variance*1.5f,variance*3f);
			path[2] = moveTowards;
		}

		private void StartAnimation() {
			animationState = AnimationState.IN_PROGRESS;
			var hash = new Hashtable ();
			hash.Add("position",moveTowards);
			// The callback is looked up by method name, so renaming StopAnimation stops the
			// completion state from being set.
			hash.Add("oncomplete","StopAnimation");
			hash.Add("easeType","easeInCubic");
			hash.Add("delay",Random.Range(0.1f,0.3f));
			// With movetopath off the coin starts from its current position rather than first
			// moving to the path start.
			hash.Add("movetopath",false);
			hash.Add("path",path);
			hash.Add("islocal",true);
			// Flight time is 0.95 to 1.25 s, after a 0.1 to 0.3 s delay.
			hash.Add("time",animationDuration+Random.Range(0.2f,0.5f));
			iTween.MoveTo(gameObject, hash);
		}

		private void StopAnimation() {
			animationState = AnimationState.COMPLETED;
		}

		private void Update() {
			if(IsAnimationCompleted()) {
			}
		}

		private void OnDrawGizmos() {

			if (path != null && path.Any()) {
				iTween.DrawPath(path, Color.yellow);
		    }
		}

		private bool IsAnimationCompleted () {
			return animationState == AnimationState.COMPLETED;
		}

		private bool IsAnimating () {
			return animationState == AnimationState.IN_PROGRESS;
		}

	}

}
