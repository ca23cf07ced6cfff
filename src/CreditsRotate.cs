/*
 * Turns the credits (TextCreditsBuilder.rotater) about their z axis while enabled;
 * TextCreditsBuilder enables it when it builds the credits and disables it when it clears them.
 */
using UnityEngine;

public class CreditsRotate : MonoBehaviour
{
	public float degreesPerSecond = 6f;

	void Update()
	{
		transform.Rotate(new Vector3(0, 0, degreesPerSecond * Time.deltaTime));
	}
}
