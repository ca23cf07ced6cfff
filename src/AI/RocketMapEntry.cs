/*
 * One launch in the RocketMap: the rocket, the nation that fired it, the alliance the target
 * nation belonged to at launch (null for an ownerless target), the aim point, and whether the
 * rocket exploded at its target position.
 */
using UnityEngine;

namespace AI
{
	public class RocketMapEntry
	{
		private Rocket _rocket;
		private Nation _attackingNation;
		private Alliance _attackedAlliance;
		private Vector3 _targetPosition;
		private bool _reachedTargetPosition;

		public RocketMapEntry(Rocket rocket, Nation attackingNation, Nation attackedNation, Vector3 targetPosition)
		{
			_rocket = rocket;
			_attackingNation = attackingNation;
			_attackedAlliance = attackedNation != null ? attackedNation.CurrentAlliance : null;
			_targetPosition = targetPosition;
			_reachedTargetPosition = false;
		}

		public Rocket Rocket { get { return _rocket; } }
		public Nation AttackingNation { get { return _attackingNation; } }
		public Alliance AttackedAlliance { get { return _attackedAlliance; } }
		public Vector3 TargetPosition { get { return _targetPosition; } }

		public bool ReachedTargetPosition
		{
			get { return _reachedTargetPosition; }
			set { _reachedTargetPosition = value; }
		}
	}
}
