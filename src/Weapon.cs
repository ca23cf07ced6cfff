/*
 * Base for launched weapons: it tracks lives, destroys its parent object when they run out, and
 * flags itself for interception after as many FlagForInterception calls as it has starting lives.
 */
using AI;
using UnityEngine;

public class Weapon : MonoBehaviour
{
	public Vector3 target;
	public AI.Alliance.Name allianceName;

	protected int interceptionCounter;

	protected bool _isFlaggedForInterception;

	public bool IsFlaggedForInterception {
		get {
			return _isFlaggedForInterception;
		}
	}

	public GameObject InterceptTargetGO;

	protected int lives = 1;
	protected int startlives = 1;

	public virtual void Awake ()
	{
		lives = startlives;
	}

	public virtual void GotHit ()
	{
		lives = lives - 1;
		if (lives <= 0) {
			Destroy ();
		}
	}

	public void Reset ()
	{
		Destroy ();
	}

	protected virtual void Destroy ()
	{
		// An exact type comparison, so only a plain Rocket is removed from RocketMap here.
		if(this.GetType() == typeof(Rocket) )
			RocketMap.Instance.RemoveRocket((Rocket) this);
		
		UnityEngine.Object.Destroy (transform.parent.gameObject);
	}

	public virtual void FlagForInterception ()
	{
		interceptionCounter++;
		// With startlives 5, the fifth call sets the flag.
		if (interceptionCounter >= startlives) {
			_isFlaggedForInterception = true;
		}
	}
}
