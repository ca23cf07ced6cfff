/*
 * Stand-in for TBOrbitMod, the game's modified FingerGestures-toolbox orbit camera component on the main
 * camera. Only what the game uses: it is a Behaviour that can be switched off, and Shake() shakes the
 * transform it is on for a short time (a small offset that decays to nothing and is then removed).
 */
using System;
using UnityEngine;

public class TBOrbitMod : MonoBehaviour
{
	public float shakeDuration = 0.5f;
	public float shakeAmount = 2f;

	float shakeTimeLeft;
	float shakeTime;
	Vector3 appliedOffset;
	Vector3 positionWithOffset;

	/// <summary>Starts (or restarts) a shake of shakeDuration seconds.</summary>
	public void Shake()
	{
		shakeTimeLeft = shakeDuration;
	}

	void Update()
	{
		if (shakeTimeLeft <= 0f) {
			return;
		}
		RemoveOffset();
		shakeTimeLeft -= Time.deltaTime;
		shakeTime += Time.deltaTime;
		if (shakeTimeLeft <= 0f) {
			shakeTimeLeft = 0f;
			return;
		}
		float amplitude = shakeAmount * shakeTimeLeft / shakeDuration;
		appliedOffset = new Vector3(amplitude * (float)Math.Sin(shakeTime * 50.0), amplitude * (float)Math.Cos(shakeTime * 37.0), 0f);
		positionWithOffset = transform.position + appliedOffset;
		transform.position = positionWithOffset;
	}

	void OnDisable()
	{
		RemoveOffset();
		shakeTimeLeft = 0f;
	}

	// Takes the offset back out, unless another script has placed the transform since (then it is gone already).
	void RemoveOffset()
	{
		if (appliedOffset.x != 0f || appliedOffset.y != 0f || appliedOffset.z != 0f) {
			Vector3 p = transform.position;
			if (p.x == positionWithOffset.x && p.y == positionWithOffset.y && p.z == positionWithOffset.z) {
				transform.position = p - appliedOffset;
			}
			appliedOffset = new Vector3(0f, 0f, 0f);
		}
	}
}
