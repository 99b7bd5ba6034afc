/*
 * Pans a shared scroll offset every frame. A single touch drags the offset directly; on lift, the
 * last frame's move becomes a velocity that eases to zero. With no single touch, that easing runs,
 * and off iOS and Android a held left mouse button drags the offset with the same easing on
 * release. scrollPosition is static, so every instance shares one offset. scrollDirection limits
 * movement: zero allows both axes, right allows only x, up allows only y. The x offset subtracts
 * movement and the y offset adds it, so content follows the finger in GUI coordinates, where y
 * grows downward.
 */
using UnityEngine;

[AddComponentMenu("GUI/BaseScrollingGUI")]
public class BaseScrollingGUI : BaseGUI
{
	public static Vector2 scrollPosition;

	public Vector2 scrollDirection = Vector2.zero;

	protected float scrollVelocityX;
	protected float scrollVelocityY;
	protected float timeTouchPhaseStarted;
	protected float timeTouchPhaseEnded;
	protected float previousDeltaX;
	protected float previousDeltaY;
	protected int lastTouchCount;

	protected bool isDragging;
	protected float previousX;
	protected float previousY;
	/// <summary>
	/// Time divisor for the easing, recomputed on each release and capped at 1.
	/// </summary>
	protected float inertiaDuration = 5f;

	protected void Update()
	{
		// Scrolling Logic
		if (Input.touchCount == 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				// Fixes "Unclamped finger moved between frames by 300 pixels" error
				previousDeltaX = previousDeltaY = 0.0f;
				// End all scrolling
				scrollVelocityX = scrollVelocityY = 0.0f;
				previousX = Input.GetTouch(0).position.x;
				previousY = Input.GetTouch(0).position.y;
				timeTouchPhaseStarted = Time.time;
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Canceled)
			{
				previousDeltaX = previousDeltaY = 0.0f;
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				// Moving to the left
				if (scrollDirection == Vector2.zero || scrollDirection == Vector2.right)
				{
					// Only the latest frame's move is kept, and the release velocity is built from
					// it.
					previousDeltaX = Input.GetTouch(0).position.x - previousX;
					scrollPosition.x -= Input.GetTouch(0).position.x - previousX;
				}
				// Moving up
				if (scrollDirection == Vector2.zero || scrollDirection == Vector2.up)
				{
					previousDeltaY = Input.GetTouch(0).position.y - previousY;
					scrollPosition.y += Input.GetTouch(0).position.y - previousY;
				}

				previousX = Input.GetTouch(0).position.x;
				previousY = Input.GetTouch(0).position.y;
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				// tapCount 0 skips taps, and lastTouchCount below 2 skips lifts that end a
				// two-finger touch. Example: a 6-pixel last move gives velocity 120 and easing
				// time min(120/20,1)=1. When both axes are allowed, the faster one sets it.
				if (Input.GetTouch(0).tapCount == 0 && lastTouchCount < 2)
				{
					timeTouchPhaseEnded = Time.time;
					if (scrollDirection == Vector2.zero || scrollDirection == Vector2.right)
					{
						scrollVelocityX = 20.0f * previousDeltaX;
						inertiaDuration = Mathf.Min(Mathf.Abs(scrollVelocityX) / 20.0f, 1.0f);
					}
					if (scrollDirection == Vector2.zero || scrollDirection == Vector2.up)
					{
						scrollVelocityY = 20.0f * previousDeltaY;
						inertiaDuration = Mathf.Min(Mathf.Max(Mathf.Abs(scrollVelocityX), Mathf.Abs(scrollVelocityY)) / 20.0f, 1.0f);
					}
				}
			}
		}
		else
		{
			// Apply a little smoothing to the end of the scroll animation
			if (scrollVelocityX != 0.0 || scrollVelocityY != 0.0)
			{
				// Lerp clamps f to 1, so velocity falls linearly to zero; e.g. with
				// inertiaDuration 1, 0.5 s after release a velocity of 120 moves 60 per second.
				float f = (Time.time - timeTouchPhaseEnded) / inertiaDuration;

				float deltaX = Mathf.Lerp(scrollVelocityX, 0.0f, f);
				float deltaY = Mathf.Lerp(scrollVelocityY, 0.0f, f);

				scrollPosition.x -= deltaX * Time.deltaTime;
				scrollPosition.y += deltaY * Time.deltaTime;

				// Zeroing both velocities ends the easing until the next release.
				if (f >= 1.0f)
				{
					scrollVelocityX = 0.0f;
					scrollVelocityY = 0.0f;
				}
			}

			// Simulate touch scroll using the mouse on non-mobile platforms
			if (Application.platform != RuntimePlatform.IPhonePlayer &&
				Application.platform != RuntimePlatform.Android)
			{
				// Drag in 2D space
				if (Input.GetMouseButton(0))
				{
					// Just started dragging
					if (!isDragging)
					{
						// Fixes "Unclamped finger moved between frames by 300 pixels" error
						previousDeltaX = previousDeltaY = 0.0f;
						// End all scrolling
						scrollVelocityX = scrollVelocityY = 0.0f;
						// With default input settings these axes report per-frame mouse movement,
						// so later frames subtract this first frame's movement.
						previousX = Input.GetAxis("Mouse X");
						previousY = Input.GetAxis("Mouse Y");
						timeTouchPhaseStarted = Time.time;
						isDragging = true;
					}
					else
					{
						// Moving to the left
						if (scrollDirection == Vector2.zero || scrollDirection == Vector2.right)
						{
							previousDeltaX = Input.GetAxis("Mouse X") - previousX;
							// Multiplied by 15 to turn axis units into scroll distance.
							scrollPosition.x -= previousDeltaX * 15f;
						}
						// Moving up
						if (scrollDirection == Vector2.zero || scrollDirection == Vector2.up)
						{
							previousDeltaY = Input.GetAxis("Mouse Y") - previousY;
							scrollPosition.y += previousDeltaY * 15f;
						}

						// Resetting the start time on every dragged frame makes the release
						// velocity divide by about one frame's time rather than the whole drag.
						timeTouchPhaseStarted = Time.time;
					}
				}
				else
				{
					if (isDragging)
					{
						// Example: an axis difference of 0.5 gives 5; over 0.02 s the velocity is
						// 250, and the easing time is min(250/50,1)=1.
						float mouseDeltaX = (Input.GetAxis("Mouse X") - previousX) * 10f;
						float mouseDeltaY = (Input.GetAxis("Mouse Y") - previousY) * 10f;

						timeTouchPhaseEnded = Time.time;

						if (scrollDirection == Vector2.zero || scrollDirection == Vector2.right)
						{
							scrollVelocityX = mouseDeltaX / (timeTouchPhaseEnded - timeTouchPhaseStarted);
							inertiaDuration = Mathf.Min(Mathf.Abs(scrollVelocityX) / 50.0f, 1.0f);
						}
						if (scrollDirection == Vector2.zero || scrollDirection == Vector2.up)
						{
							scrollVelocityY = mouseDeltaY / (timeTouchPhaseEnded - timeTouchPhaseStarted);
							inertiaDuration = Mathf.Min(Mathf.Max(Mathf.Abs(scrollVelocityX), Mathf.Abs(scrollVelocityY)) / 50.0f, 1.0f);
						}

						isDragging = false;
					}
				}
			}
		}

		// Kept so that the next frame's Ended check can tell a single-finger lift from the end of
		// a two-finger touch.
		lastTouchCount = Input.touchCount;
	}
}
