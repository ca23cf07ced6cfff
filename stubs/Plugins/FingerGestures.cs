/*
 * Stand-in for FingerGestures: the swipe direction enum, the swipe gesture (carries its direction) and
 * the swipe recognizer component. The stand-in does not read input itself: the host recognises a swipe
 * and calls SwipeRecognizer.Recognize, which, like FingerGestures, sends "OnSwipe" with the gesture to the recognizer's
 * target GameObject (GameObject.SendMessage) while the recognizer is enabled.
 */
using UnityEngine;

public class FingerGestures
{
	public enum SwipeDirection
	{
		None = 0,
		Right = 1 << 0,
		Left = 1 << 1,
		Up = 1 << 2,
		Down = 1 << 3,
		UpperLeftDiagonal = 1 << 4,
		UpperRightDiagonal = 1 << 5,
		LowerRightDiagonal = 1 << 6,
		LowerLeftDiagonal = 1 << 7
	}
}

public class SwipeGesture
{
	public SwipeGesture(FingerGestures.SwipeDirection direction)
	{
		Direction = direction;
	}

	public FingerGestures.SwipeDirection Direction { get; set; }
}

public class SwipeRecognizer : MonoBehaviour
{
	public string EventMessageName = "OnSwipe";
	/// <summary>Object that gets the message; null means this recognizer's own GameObject.</summary>
	public GameObject EventMessageTarget;

	/// <summary>
	/// Stand-in only: a swipe in that direction was made. While enabled (on an active object) it calls
	/// EventMessageName(SwipeGesture) on every behaviour of EventMessageTarget (default: this GameObject)
	/// that has it; returns the gesture, or null if the recognizer was off.
	/// </summary>
	public SwipeGesture Recognize(FingerGestures.SwipeDirection direction)
	{
		if (!enabled || !gameObject.activeInHierarchy) {
			return null;
		}
		var gesture = new SwipeGesture(direction);
		GameObject target = EventMessageTarget != null ? EventMessageTarget : gameObject;
		target.SendMessage(EventMessageName, gesture, SendMessageOptions.DontRequireReceiver);
		return gesture;
	}
}
