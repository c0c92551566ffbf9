/*
 * Moves the camera each LateUpdate toward the average of the tracked transforms, with a horizontal
 * lead taken from the mean velocity of the tracked rigidbodies, then adds a timed random shake on
 * top. The camera follows only when AllowFollow is set, at least one target exists and the match
 * state is neither Initializing nor Warmup; otherwise it snaps to the position captured in Awake.
 * Other code fills the three target lists and calls RemoveFromAllTargets to drop an object from
 * all of them. ScreenShake sets the shake state that DoScreenShake reads each frame, and Start can
 * pick an orthographic size from the aspect ratio.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class CameraManager : SingletonBehaviour<CameraManager>
{
	public readonly List<Transform> Targets = new();

	public readonly List<Rigidbody2D> PredictedTargets = new();

	public readonly List<Transform> PriorityTargets = new();

	public bool AllowFollow;

	public float CameraFollowSpeed;

	public bool EnableOrthoSizeSetup;

	public Camera MainCamera;

	/// <summary>
	/// Captured in Awake; it is the rest position when not following, and its y and z always
	/// overwrite the followed position.
	/// </summary>
	private Vector3 originalPos;

	[Header("4:3")]
	public float OrthoSizeCRT;

	[Header("16:9")]
	public float OrthoSizeFullHD;

	[Header("16:10")]
	public float OrthoSizeMonitor;

	[Header("Other")]
	public float OrthoSizeOther;

	public Vector3 TargetOffset;

	/// <summary>
	/// Smoothed velocity lead; only its x component is ever changed.
	/// </summary>
	private Vector3 targetVelocityOffset = Vector3.zero;

	public float minX;

	public float maxX;

	private float shakeDuration;

	private float shakeElapsed;

	private float shakeMagnitude;

	private ScreenShakeType shakeType;

	public bool ConstantCameraSwing;

	public override void Awake()
	{
		base.Awake();
		originalPos = transform.position;
	}

	private void OnEnable()
	{
		if (!ConstantCameraSwing)
		{
			return;
		}

		var cameraTransform = transform;
		// Tilts to -2 degrees and back, then to +2 and back, each leg taking 5 seconds, and
		// restarts the whole sequence forever.
		var seq = DOTween.Sequence();
		seq.Append(cameraTransform.DORotate(new Vector3(0, 0, -2f), 5)
			.SetEase(Ease.OutSine)
			.SetLoops(2, LoopType.Yoyo));
		seq.Append(cameraTransform.DORotate(new Vector3(0, 0, 2f), 5)
			.SetEase(Ease.OutSine).SetLoops(2, LoopType.Yoyo));
		seq.SetLoops(-1, LoopType.Restart).Play();
	}

	private void Start()
	{
		if (!EnableOrthoSizeSetup)
		{
			return;
		}

		// Branches run from widest to narrowest, so order matters: 16:9 (about 1.78) takes the
		// first branch, exactly 1.6 fails "> 1.6" and reaches the approximate check, 3:2 (1.5)
		// reaches ">= 1.5", and 4:3 (about 1.33) falls to the last branch.
		if (MainCamera.aspect >= 1.7f)
		{
			Debug.Log("16:9");
			MainCamera.orthographicSize = OrthoSizeFullHD;
		}
		else if (MainCamera.aspect > 1.6f)
		{
			Debug.Log("5:3");
			MainCamera.orthographicSize = OrthoSizeOther;
		}
		else if (FastApproximately(MainCamera.aspect, 1.6f))
		{
			Debug.Log("16:10");
			MainCamera.orthographicSize = OrthoSizeMonitor;
		}
		else if (MainCamera.aspect >= 1.5f)
		{
			Debug.Log("3:2");
			MainCamera.orthographicSize = OrthoSizeOther;
		}
		else
		{
			Debug.Log("4:3");
			MainCamera.orthographicSize = OrthoSizeCRT;
		}
	}

	private bool FastApproximately(float a, float b, float threshold = 0.05f)
	{
		// Absolute difference within the threshold; with 0.05 and b = 1.6 the match range is 1.55
		// to 1.65.
		return (((a - b) < 0) ? ((a - b) * -1) : (a - b)) <= threshold;
	}

	private void FollowTarget()
	{
		var position = MainCamera.transform.position;
		if (PredictedTargets.Count > 0)
		{
			// Each body's x velocity is divided by 8 and the results averaged; velocities 8 and -4
			// give (1 + -0.5) / 2 = 0.25.
			var velocityLead = PredictedTargets.Aggregate(0f, (current, t) => current + (t.velocity.x / 8f));

			velocityLead /= PredictedTargets.Count;
			targetVelocityOffset.x =
				Mathf.Lerp(targetVelocityOffset.x, velocityLead, CameraFollowSpeed * Time.deltaTime);
		}

		var targetPosition = Vector3.zero;
		if (Targets.Count > 0)
		{
			foreach (var target in Targets)
			{
				targetPosition += target.position;
			}

			targetPosition /= Targets.Count;
		}

		// Priority targets add half their position on top of the average without re-averaging; one
		// target at x = 4 and one priority target at x = 10 give x = 4 + 5 = 9.
		if (PriorityTargets.Count > 0)
		{
			foreach (var target in PriorityTargets)
			{
				targetPosition += target.position / 2.0f;
			}
		}

		var newPosition =
			Vector3.Lerp(position, targetPosition + TargetOffset + targetVelocityOffset, CameraFollowSpeed * Time.deltaTime);
		newPosition.x = Mathf.Clamp(newPosition.x, minX, maxX);
		newPosition.y = originalPos.y;
		newPosition.z = originalPos.z;
		MainCamera.transform.position = newPosition;
	}

	private Vector3 DoScreenShake(Vector3 camNewPos)
	{
		if (shakeElapsed < shakeDuration)
		{
			var x = camNewPos.x + (Random.Range(-1f, 1f) * shakeMagnitude);
			var y = camNewPos.y + (Random.Range(-1f, 1f) * shakeMagnitude);
			switch (shakeType)
			{
				case ScreenShakeType.Horizontal:
					y = camNewPos.y;
					break;
				case ScreenShakeType.Vertical:
					x = camNewPos.x;
					break;
			}

			camNewPos = new Vector3(x, y, camNewPos.z);
		}

		shakeElapsed += Time.deltaTime;
		return camNewPos;
	}

	public void ScreenShake(float duration, float magnitude, ScreenShakeType screenShakeType = ScreenShakeType.Both,
		bool recordReplay = true)
	{
		shakeDuration = duration;
		shakeMagnitude = magnitude;
		// Resetting the elapsed time restarts the shake, and each call replaces any shake still
		// running.
		shakeElapsed = 0.0f;
		shakeType = screenShakeType;
	}

	private void LateUpdate()
	{
		var matchState = SingletonBehaviour<MatchLogic>.Instance.GetState();
		if (Targets.Count > 0 && AllowFollow && matchState != MatchLogic.MatchState.Initializing &&
		    matchState != MatchLogic.MatchState.Warmup)
		{
			FollowTarget();
		}
		else
		{
			MainCamera.transform.position = originalPos;
		}

		// The shake is applied after either branch, so it also shows when the camera is at rest;
		// the shaken position is what the next FollowTarget lerps from.
		MainCamera.transform.position = DoScreenShake(MainCamera.transform.position);
	}

	public void RemoveFromAllTargets(Transform t, Rigidbody2D rb)
	{
		if (t != null)
		{
			if (Targets.Contains(t))
			{
				// List.Remove drops only the first match, so a transform added twice stays listed
				// once.
				Targets.Remove(t);
			}

			if (PriorityTargets.Contains(t))
			{
				PriorityTargets.Remove(t);
			}
		}

		if (rb != null)
		{
			if (PredictedTargets.Contains(rb))
			{
				PredictedTargets.Remove(rb);
			}
		}
	}

	public enum ScreenShakeType
	{
		Both,

		Horizontal,

		Vertical
	}
}
