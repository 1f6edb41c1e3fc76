/*
 * Runs looping iTween animations on the object, chosen by inspector flags: a ping-pong scale
 * pulse, endless local rotations about Z, X or Y, and a ping-pong move along x. Start records the
 * starting position and scale, then starts each enabled animation. Each rotation handler passes
 * its own name as iTween's oncomplete callback, so that rotation starts itself again.
 */
using UnityEngine;

public class HighlightObject : MonoBehaviour
{

	public bool autoHighlight;

	public bool isRotate;

	public bool isRotateX;

	public bool isRotateY;

	public bool isScale = true;

	public bool autoUpDown;

	public float highLightScale = 1.1f;

	public float highLightInterval = 0.5f;

	public float rotateTime = 2.0f;

	public float upDownRange = -2.0f;

	Vector3 _defPos;
	Vector3 _defScale;

	void Start ()
	{
		_defPos = gameObject.transform.position;
		// The pulse target is computed from this recorded scale, so later changes to localScale do
		// not change it.
		_defScale = gameObject.transform.localScale;
		if (autoHighlight) {
			Highlight ();
		}
		if (isRotate) {
			OnCompletionHalfRoundHandler ();
		}
		if (isRotateX) {
			OnCompletionHalfRoundHandlerX ();
		}
		// UpDown sits in the else of the Y rotation check, so it starts only when isRotateY is
		// false.
		if (isRotateY) {
			OnCompletionHalfRoundHandlerY ();
		} else if (autoUpDown) {
			UpDown ();
		}
	}

	void Update ()
	{
	}

	public void Highlight ()
	{
		// Inactive objects are skipped, so calling this on a hidden object starts nothing.
		if (gameObject.activeSelf && isScale) {
			// With highLightScale 1.1 and a recorded scale of (2, 2, 1), the target is (2.2, 2.2,
			// 0), and each half of the ping-pong takes highLightInterval seconds.
			iTween.ScaleTo (
				gameObject,
				iTween.Hash (
					"scale",
					new Vector3 (_defScale.x * highLightScale, _defScale.y * highLightScale, 0),
					"time",
					highLightInterval,
					"loopType",
					"pingPong",
					"easetype",
					iTween.EaseType.easeInOutCubic
				)
			);
		}
	}

	void OnCompletionHalfRoundHandler ()
	{
		float rotateVal = 180.0f;
		// The check reads a quaternion component, not an angle in degrees; when that component is
		// at least 1, the target becomes 360 instead of 180.
		if (1.0f <= gameObject.transform.localRotation.y) {
			rotateVal = 360.0f;
		}
		
		iTween.RotateTo (
			gameObject,
			iTween.Hash (
				"z",
				rotateVal,
				"time",
				rotateTime,
				"loopType",
				"loop",
				"islocal",
				true,
				"easetype",
				iTween.EaseType.linear,
				"oncomplete",
				"OnCompletionHalfRoundHandler"
			)
		);
	}

	void OnCompletionHalfRoundHandlerX ()
	{
		float rotateVal = 180.0f;
		if (1.0f <= gameObject.transform.localRotation.x) {
			rotateVal = 360.0f;
		}
		
		iTween.RotateTo (
			gameObject,
			iTween.Hash (
				"x",
				rotateVal,
				"time",
				rotateTime,
				"loopType",
				"loop",
				"islocal",
				true,
				"easetype",
				iTween.EaseType.linear,
				"oncomplete",
				"OnCompletionHalfRoundHandlerX"
			)
		);
	}

	void OnCompletionHalfRoundHandlerY ()
	{
		float rotateVal = 180.0f;
		if (1.0f <= gameObject.transform.localRotation.y) {
			rotateVal = 360.0f;
		}

		iTween.RotateTo (
			gameObject,
			iTween.Hash (
				"Y",
				rotateVal,
				"time",
				rotateTime,
				"loopType",
				"loop",
				"islocal",
				true,
				"easetype",
				iTween.EaseType.linear,
				"oncomplete",
				"OnCompletionHalfRoundHandlerY"
			)
		);
	}

	/// <summary>
	/// 上下に動く
	/// </summary>
	public void UpDown ()
	{
		if (gameObject.activeSelf) {
			
			// MoveBy moves relative to the current position, so an upDownRange of -2 shifts the
			// object 2 units toward negative x and back, 0.7 seconds each way.
			iTween.MoveBy (
				gameObject,
				iTween.Hash (
					"x",
					upDownRange,
					"time",
					0.7f,
					"easeType",
					iTween.EaseType.easeInOutSine,
					"loopType",
					"pingPong"
				)
			);
		}
	}
}
