/*
 * Detects a single-finger tap with a two-state machine whose state lives in static fields shared
 * by every caller. State 0 waits for one touch in the Began phase and records its position. State
 * 1 waits for that touch to end, then sets tapCount to 1 if it moved less than 10 × scale pixels,
 * or to 0 otherwise. Each later update sets it back to 0.
 */
using UnityEngine;

public class TouchTracker
{
	private static Vector2 touchBeganPos = Vector2.zero;
	private static Vector2 touchEndedPos = Vector2.zero;
	private static int tapCount = 0;
	private static int trackingState = 0;
	
	private static int lastUpdateFrame = 0;
	
	public static int GetTapCount()
	{
		return tapCount;
	}
	
	public static void UpdateTapCount(float scale)
	{
		// Make sure that the state of the world hasn't
		// changed since we were last invoked
		if (lastUpdateFrame == Time.frameCount)
			return;
		tapCount = 0;

		switch (trackingState)
		{
		case 0:
			if (Input.touchCount == 1)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					touchBeganPos = Input.GetTouch(0).position;
					trackingState = 1;
				}
				else
				{
					trackingState = 0;
				}
			}
			else
			{
				trackingState = 0;
			}
			break;
			
		case 1:
			if (Input.touchCount == 1)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					touchEndedPos = Input.GetTouch(0).position;
					if ((touchEndedPos - touchBeganPos).magnitude < (10.0f * scale))
					{
						// tapCount is 1 only in the frame in which the touch ends.
						tapCount = 1;
					}
					else
					{
						tapCount = 0;
					}
					trackingState = 0;
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Canceled)
					{
						trackingState = 0;
					}
			}
			else
			{
				trackingState = 0;
			}
			break;
		}
		
		lastUpdateFrame = Time.frameCount;
	}
}
