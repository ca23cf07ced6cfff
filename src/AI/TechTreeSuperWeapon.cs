/*
 * One super weapon of a tech tree (TechTree.SuperWeapons) with its state, the event arguments the
 * tech tree and the decision map entry announce with, and the marker interface of the super weapon
 * objects (TSAR, StealthBomber). The enum member names are load-bearing: "<WeaponType>_<WeaponState>"
 * names the HUD button's sprite (e.g. "TSAR_CanBuild") and the lower-case type names the alerts.
 */
using System;

namespace AI
{
	public class TechTreeSuperWeapon
	{
		public enum WeaponTypes { NONE, TSAR, STEALTHBOMBER }

		/// <summary>
		/// Idle: not available. CanResearch: may be researched. CanBuild: researched, may be built.
		/// CanUse: built, may be fired.
		/// </summary>
		public enum WeaponStates { Idle, CanResearch, CanBuild, CanUse }

		private WeaponTypes _weaponType;
		private WeaponStates _weaponState;

		public TechTreeSuperWeapon(WeaponTypes weaponType)
		{
			_weaponType = weaponType;
			_weaponState = WeaponStates.Idle;
		}

		public WeaponTypes WeaponType
		{
			get { return _weaponType; }
		}

		/// <summary>
		/// Changed by its TechTree only.
		/// </summary>
		public WeaponStates WeaponState
		{
			get { return _weaponState; }
			internal set { _weaponState = value; }
		}
	}

	/// <summary>
	/// Marks the weapons a TechTreeSuperWeapon stands for.
	/// </summary>
	public interface ISuperWeapon
	{
	}

	public class SuperWeaponArgs : EventArgs
	{
		private TechTreeSuperWeapon.WeaponTypes _weaponType;
		private TechTreeSuperWeapon.WeaponStates _weaponState;

		public SuperWeaponArgs(TechTreeSuperWeapon.WeaponTypes weaponType, TechTreeSuperWeapon.WeaponStates weaponState)
		{
			_weaponType = weaponType;
			_weaponState = weaponState;
		}

		public TechTreeSuperWeapon.WeaponTypes WeaponType { get { return _weaponType; } }
		public TechTreeSuperWeapon.WeaponStates WeaponState { get { return _weaponState; } }
	}

	public class HighlightingArgs : EventArgs
	{
		private bool _isAvailable;

		public HighlightingArgs(bool isAvailable)
		{
			_isAvailable = isAvailable;
		}

		public bool IsAvailable { get { return _isAvailable; } }
	}

	public class MinRocketsForFSArgs : EventArgs
	{
		private int _numRocketsTotal;

		public MinRocketsForFSArgs(int numRocketsTotal)
		{
			_numRocketsTotal = numRocketsTotal;
		}

		public int NumRocketsTotal { get { return _numRocketsTotal; } }
	}

	public class TTNationUpdateArgs : EventArgs
	{
		private TechTree.TTNationUpdateTypes _updateType;

		public TTNationUpdateArgs(TechTree.TTNationUpdateTypes updateType)
		{
			_updateType = updateType;
		}

		public TechTree.TTNationUpdateTypes UpdateType { get { return _updateType; } }
	}
}
