/*
 * Spins the object around its own up axis at speed degrees per second.
 */
using UnityEngine;

public class PlanetRotate : MonoBehaviour {
    public int speed = 1;

    void Update() {
        transform.Rotate(Vector3.up*Time.deltaTime*speed);
    }
}
