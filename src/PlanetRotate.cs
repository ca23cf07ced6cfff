using UnityEngine;

public class PlanetRotate : MonoBehaviour {
    public int speed = 1;

    void Update() {
        transform.Rotate(transform.up*Time.deltaTime*speed);
    }
}
