/*
 * Sits on the expansion effect (Nation.expander) that a nation instantiates at its own position
 * when it expands; LookToCountry turns the effect toward the nation being taken, keeping its up
 * direction away from the globe's centre.
 */
using UnityEngine;

public class ExpandSetup : MonoBehaviour
{
	public void LookToCountry(Vector3 target)
	{
		transform.LookAt(target, transform.position);
	}
}
