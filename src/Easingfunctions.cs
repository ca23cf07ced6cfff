/*
 * Static easing curves: elapsed time t within duration d maps to a value running from b to b + c.
 */
using UnityEngine;

public class Easingfunctions : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		
	}
	
	public static float ExpoEaseInOut( float t, float b, float c, float d ) {
		// Endpoints return exactly, since the exponential term gives 2^-10, not 0, at t = 0.
		if( t == 0.0f )
			return b;
		else if( t == d )
			return b + c;
		else if( ( t /= d / 2.0f ) < 1.0f )
			return c / 2.0f * Mathf.Pow( 2.0f, 10.0f * ( t - 1.0f ) ) + b;
		return c / 2.0f * ( -Mathf.Pow( 2.0f, -10.0f * ( t -= 1.0f ) ) + 2.0f ) + b;
	}
	
	public static float QuadEaseInOut( float t, float b, float c, float d ) {
		if( ( t /= d / 2.0f ) < 1.0f )
			return c / 2.0f * t * t + b;
		return - c / 2.0f  * (((--t) * (t - 2.0f)) - 1.0f) + b;
	}
	
	public static float Linear( float t, float b, float c, float d ) {
		return c * t / d + b;
	}
}
