/*
 * Waits three seconds, then plays one AnimationSegment, moving the object each frame to the
 * position the segment returns.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AnimationDataTEST {
	public float duration;
	public float distance;
	public float clipDuration;
	public AnimationCurve curve;
	public AnimationCurve leftFootValues;

	public AnimationDataTEST(float d, float dis, float cD, AnimationCurve c, AnimationCurve lf) {
		duration = d;
		distance = dis;
		clipDuration = cD;
		curve = c;
		leftFootValues = lf;
	}
}

public class AnimationSample : MonoBehaviour {
	public Animation anim;
	public Transform leftFoot;
	public Transform rightFoot;
	public AnimationSegment run;

	public void Start() {
		StartCoroutine(TestMove());
	}

	protected IEnumerator TestMove() {
		yield return new WaitForSeconds(3);

		float timer = 0;
		// Time accumulates per frame, so the final frame can overshoot run.length slightly before
		// the loop exits.
		while( timer < run.length ) {
			timer += Time.deltaTime;
			transform.position = run.UpdateAnimation(anim, timer, 1f);
			// The animation is sampled between the segment's update and finish calls, so the
			// finish step sees this frame's evaluated pose.
			anim.Sample();
			run.FinishUpdateAnimation(anim);
			yield return 0;
		}
	}

}
