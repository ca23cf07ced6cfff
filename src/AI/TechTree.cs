/*
 * The research state of one alliance (or of one ownerless nation): four branches of five levels
 * each, the effects those levels give and the alliance's super weapon states. Nations read the
 * effects live (unlocks, upgrades, times, health and capacity); UpdateResearch raises a level and
 * announces what nations must recompute through TTNationUpdateEvent, the highlight ability through
 * HighlightingUpdateEvent and opened super weapon research through SuperWeaponUpdateEvent. The
 * player's tree also decides what the player sees of the other alliances: their Blockvisibility
 * (RECON level 2) and Displaymissiles (RECON level 4). Super weapons go Idle -> CanResearch (when
 * the MISSILE branch is complete) -> CanBuild (researched; the chosen one, the other goes back to
 * Idle) -> CanUse (built) -> CanBuild (used up).
 */
using System;
using System.Collections.Generic;

namespace AI
{
	public class TechTree
	{
		public enum Branches { MISSILE = 0, NATION = 1, RECON = 2, EFFICIENCY = 3 }

		public enum TTNationUpdateTypes { RECALCUTLATE_CAPACITY, INCREASE_MAX_HEALTH, UPDATE_BLOCK_VISIBLITY }

		#region research table
		private const int NUM_BRANCHES = 4;
		private const int MAX_LEVEL = 5;

		/// <summary>
		/// The research table. One step per branch and level reached; a step's number is
		/// (int)branch*5 + level-1, which is the index of its display name in
		/// Menuswitcher.uglyhctechname (Nation reads the name with the level before the research).
		/// A step's effect holds while its branch is at or above its level.
		/// </summary>
		private enum Step
		{
			//                     level  display name                effect
			// MISSILE
			IRBM = 0,                // 1 "IRBM"                      Irbmunlock: IRBMs may be built
			ICBM = 1,                // 2 "ICBM"                      Icbmunlock: ICBMs may be built
			ADVANCED_CRUISE = 2,     // 3 "advanced cruise missiles"  Cruiseupgrade
			ADVANCED_IRBM = 3,       // 4 "advanced IRBM"             Irbmupgrade
			ADVANCED_ICBM = 4,       // 5 "advanced ICBM"             Icbmupgrade; the complete MISSILE branch opens
			                         //                               the super weapon research (TSAR, STEALTHBOMBER -> CanResearch)
			// NATION
			MISSILE_SILOS = 5,       // 1 "missile silos"             MaxRocketCapacityStart 3 -> 4 (RECALCUTLATE_CAPACITY)
			INFRASTRUCTURE = 6,      // 2 "infrastructure"            TimeToAquire 20 -> 12 s
			CIVIL_DEFENSE = 7,       // 3 "civil defense"             MaxHealth 8 -> 12 (AISettings.MAX_HEALTH, i.e. x1.5 like
			                         //                               the nations' health: INCREASE_MAX_HEALTH, then RECALCUTLATE_CAPACITY)
			HARDENED_SILOS = 8,      // 4 "hardened silos"            MaxRocketCapacityStart 4 -> 5 (RECALCUTLATE_CAPACITY)
			AUTOMATIC_DEFENSE = 9,   // 5 "automatic defense"         AutoDefenseEnabled
			// RECON
			EARLY_WARNING = 10,      // 1 "early warning"             AttackWarningsEnabled
			SPY_SATELLITES = 11,     // 2 "spy satellites"            player's tree: the other alliances' Blockvisibility (UPDATE_BLOCK_VISIBLITY)
			TRAJECTORY_TRACKING = 12,// 3 "trajectory tracking"       Drawtargetlines
			SIGNALS_INTELLIGENCE = 13,//4 "signals intelligence"      player's tree: the other alliances' Displaymissiles (RECALCUTLATE_CAPACITY)
			ALLIANCE_TRACKING = 14,  // 5 "alliance tracking"         highlight ability available (HighlightingUpdateEvent)
			// EFFICIENCY
			FAST_ASSEMBLY = 15,      // 1 "fast assembly"             TimeToBuildCruise/IRBM/ICBM 10/15/20 -> 7/10/14 s
			DUAL_CRUISE = 16,        // 2 "dual cruise production"    Dualcruisebuild
			RESEARCH_LABS = 17,      // 3 "research labs"             TimeToResearch 30 -> 20 s
			RAPID_DISARMAMENT = 18,  // 4 "rapid disarmament"         TimeToDestroy 10 -> 5 s
			CRISIS_COMMAND = 19      // 5 "crisis command"            TimeScaleInMenu 0.25 -> 0.1
		}

		// Values before / after their step (see the table above).
		private const int MAX_HEALTH_START = 8;
		private const int MAX_HEALTH_RESEARCHED = AISettings.MAX_HEALTH;
		private const int ROCKET_CAPACITY_START = 3;               // +1 for each silo step
		private const float TIME_TO_BUILD_CRUISE = 10f, TIME_TO_BUILD_CRUISE_FAST = 7f;
		private const float TIME_TO_BUILD_IRBM = 15f, TIME_TO_BUILD_IRBM_FAST = 10f;
		private const float TIME_TO_BUILD_ICBM = 20f, TIME_TO_BUILD_ICBM_FAST = 14f;
		private const float TIME_TO_AQUIRE = 20f, TIME_TO_AQUIRE_FAST = 12f;
		private const float TIME_TO_RESEARCH = 30f, TIME_TO_RESEARCH_FAST = 20f;
		private const float TIME_TO_DESTROY = 10f, TIME_TO_DESTROY_FAST = 5f;
		private const float TIME_SCALE_IN_MENU = 0.25f, TIME_SCALE_IN_MENU_SLOW = 0.1f;
		private const Branches SUPER_WEAPON_BRANCH = Branches.MISSILE; // complete -> super weapon research opens
		#endregion

		private int[] _levels = new int[NUM_BRANCHES];
		private int[] _researching = new int[NUM_BRANCHES];   // running researches per branch (LockBranch)
		private bool _isPlayer;
		private bool _blockvisibility;   // the player sees what this tree's nations are doing
		private bool _displaymissiles;   // the player sees this tree's nations' missiles
		private Dictionary<TechTreeSuperWeapon.WeaponTypes, TechTreeSuperWeapon> _superWeapons;
		private TechTreeSuperWeapon.WeaponTypes _chosenSuperWeapon = TechTreeSuperWeapon.WeaponTypes.NONE;

		public event EventHandler<SuperWeaponArgs> SuperWeaponUpdateEvent;
		public event EventHandler<HighlightingArgs> HighlightingUpdateEvent;
		public event EventHandler<TTNationUpdateArgs> TTNationUpdateEvent;

		/// <summary>
		/// Tree of an ownerless nation: nothing researched.
		/// </summary>
		public TechTree() : this(null)
		{
		}

		/// <summary>
		/// Tree of an alliance, starting at the given level per branch (index = (int)Branches).
		/// The start levels' effects hold at once; nothing is announced.
		/// </summary>
		public TechTree(int[] techTreeStart)
		{
			if (techTreeStart != null)
			{
				for (int i = 0; i < NUM_BRANCHES; i++)
				{
					_levels[i] = techTreeStart[i];
				}
			}

			_superWeapons = new Dictionary<TechTreeSuperWeapon.WeaponTypes, TechTreeSuperWeapon>();
			_superWeapons.Add(TechTreeSuperWeapon.WeaponTypes.TSAR, new TechTreeSuperWeapon(TechTreeSuperWeapon.WeaponTypes.TSAR));
			_superWeapons.Add(TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER, new TechTreeSuperWeapon(TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER));

			if (_levels[(int)SUPER_WEAPON_BRANCH] >= MAX_LEVEL)
			{
				OpenSuperWeaponResearch(false);
			}
		}

		#region research
		public static Branches GetBranchEnumByInt(int i)
		{
			return (Branches)i;
		}

		/// <summary>
		/// Levels researched in the branch, 0 to 5.
		/// </summary>
		public int GetLevel(Branches branch)
		{
			return _levels[(int)branch];
		}

		/// <summary>
		/// Everything is researched: all branches complete and a super weapon chosen.
		/// </summary>
		public bool IsFull
		{
			get
			{
				for (int i = 0; i < NUM_BRANCHES; i++)
				{
					if (_levels[i] < MAX_LEVEL)
					{
						return false;
					}
				}
				return _chosenSuperWeapon != TechTreeSuperWeapon.WeaponTypes.NONE;
			}
		}

		/// <summary>
		/// A nation starts researching the branch.
		/// </summary>
		public void LockBranch(Branches branch)
		{
			_researching[(int)branch]++;
		}

		/// <summary>
		/// A research of the branch ended without result (the researching nation died).
		/// </summary>
		public void ReleaseBranch(Branches branch)
		{
			if (_researching[(int)branch] > 0)
			{
				_researching[(int)branch]--;
			}
		}

		/// <summary>
		/// A research of the branch finished: its next level is reached and that step's effect is
		/// announced. A complete branch stays at 5.
		/// </summary>
		public void UpdateResearch(Branches branch)
		{
			ReleaseBranch(branch);

			int b = (int)branch;
			if (_levels[b] >= MAX_LEVEL)
			{
				return;
			}
			_levels[b]++;

			switch ((Step)(b * MAX_LEVEL + _levels[b] - 1))
			{
				case Step.MISSILE_SILOS:
				case Step.HARDENED_SILOS:
					RaiseNationUpdate(TTNationUpdateTypes.RECALCUTLATE_CAPACITY);
					break;

				case Step.CIVIL_DEFENSE:
					RaiseNationUpdate(TTNationUpdateTypes.INCREASE_MAX_HEALTH);
					RaiseNationUpdate(TTNationUpdateTypes.RECALCUTLATE_CAPACITY);
					break;

				case Step.SPY_SATELLITES:
				case Step.SIGNALS_INTELLIGENCE:
					if (_isPlayer)
					{
						ShowOthersToPlayer();
					}
					break;

				case Step.ALLIANCE_TRACKING:
					EventHandler<HighlightingArgs> handler = HighlightingUpdateEvent;
					if (handler != null)
					{
						handler(this, new HighlightingArgs(true));
					}
					break;

				default:
					break;
			}

			if (branch == SUPER_WEAPON_BRANCH && _levels[b] == MAX_LEVEL)
			{
				OpenSuperWeaponResearch(true);
			}
		}

		private bool Has(Step step)
		{
			return _levels[(int)step / MAX_LEVEL] > (int)step % MAX_LEVEL;
		}

		private void RaiseNationUpdate(TTNationUpdateTypes type)
		{
			EventHandler<TTNationUpdateArgs> handler = TTNationUpdateEvent;
			if (handler != null)
			{
				handler(this, new TTNationUpdateArgs(type));
			}
		}
		#endregion

		#region effects
		public bool Irbmunlock { get { return Has(Step.IRBM); } }
		public bool Icbmunlock { get { return Has(Step.ICBM); } }
		public bool Cruiseupgrade { get { return Has(Step.ADVANCED_CRUISE); } }
		public bool Irbmupgrade { get { return Has(Step.ADVANCED_IRBM); } }
		public bool Icbmupgrade { get { return Has(Step.ADVANCED_ICBM); } }
		public bool Dualcruisebuild { get { return Has(Step.DUAL_CRUISE); } }

		public int MaxHealth
		{
			get { return Has(Step.CIVIL_DEFENSE) ? MAX_HEALTH_RESEARCHED : MAX_HEALTH_START; }
		}

		public int MaxRocketCapacityStart
		{
			get
			{
				int capacity = ROCKET_CAPACITY_START;
				if (Has(Step.MISSILE_SILOS)) capacity++;
				if (Has(Step.HARDENED_SILOS)) capacity++;
				return capacity;
			}
		}

		public bool AttackWarningsEnabled { get { return Has(Step.EARLY_WARNING); } }
		public bool AutoDefenseEnabled { get { return Has(Step.AUTOMATIC_DEFENSE); } }
		public bool Drawtargetlines { get { return Has(Step.TRAJECTORY_TRACKING); } }

		/// <summary>
		/// The player sees what this tree's nations are doing (busy colour, progress bars).
		/// Always on the player's own tree; on another alliance's tree once the player has RECON 2.
		/// </summary>
		public bool Blockvisibility { get { return _blockvisibility; } }

		/// <summary>
		/// The player sees the missiles of this tree's nations.
		/// Always on the player's own tree; on another alliance's tree once the player has RECON 4.
		/// </summary>
		public bool Displaymissiles { get { return _displaymissiles; } }

		public float TimeToBuildCruise { get { return Has(Step.FAST_ASSEMBLY) ? TIME_TO_BUILD_CRUISE_FAST : TIME_TO_BUILD_CRUISE; } }
		public float TimeToBuildIRBM { get { return Has(Step.FAST_ASSEMBLY) ? TIME_TO_BUILD_IRBM_FAST : TIME_TO_BUILD_IRBM; } }
		public float TimeToBuildICBM { get { return Has(Step.FAST_ASSEMBLY) ? TIME_TO_BUILD_ICBM_FAST : TIME_TO_BUILD_ICBM; } }
		public float TimeToAquire { get { return Has(Step.INFRASTRUCTURE) ? TIME_TO_AQUIRE_FAST : TIME_TO_AQUIRE; } }
		public float TimeToResearch { get { return Has(Step.RESEARCH_LABS) ? TIME_TO_RESEARCH_FAST : TIME_TO_RESEARCH; } }
		public float TimeToDestroy { get { return Has(Step.RAPID_DISARMAMENT) ? TIME_TO_DESTROY_FAST : TIME_TO_DESTROY; } }
		public float TimeScaleInMenu { get { return Has(Step.CRISIS_COMMAND) ? TIME_SCALE_IN_MENU_SLOW : TIME_SCALE_IN_MENU; } }
		#endregion

		#region player
		/// <summary>
		/// Marks the human player's tree: the player always sees its own nations' activity and missiles.
		/// </summary>
		public void SetAsPlayerTechTree()
		{
			_isPlayer = true;
			_blockvisibility = true;
			_displaymissiles = true;
		}

		public bool IsPlayer
		{
			get { return _isPlayer; }
		}

		/// <summary>
		/// Called on the player's tree once all AIs of the game exist: applies the player's RECON
		/// levels 2 and 4 to the enemies' trees.
		/// </summary>
		public void RuntimeUpdateRecon2And4ForPlayer()
		{
			if (_isPlayer)
			{
				ShowOthersToPlayer();
			}
		}

		private void ShowOthersToPlayer()
		{
			if (AIGame.Instance == null || AIGame.Instance.EnemyAIs == null)
			{
				return;
			}

			foreach (AIWrapper enemy in AIGame.Instance.EnemyAIs)
			{
				if (enemy != null && enemy.SC != null && enemy.SC.TechTree != null && enemy.SC.TechTree != this)
				{
					enemy.SC.TechTree.SetSeenByPlayer(Has(Step.SPY_SATELLITES), Has(Step.SIGNALS_INTELLIGENCE));
				}
			}
		}

		private void SetSeenByPlayer(bool activityVisible, bool missilesVisible)
		{
			if (_blockvisibility != activityVisible)
			{
				_blockvisibility = activityVisible;
				RaiseNationUpdate(TTNationUpdateTypes.UPDATE_BLOCK_VISIBLITY);
			}
			if (_displaymissiles != missilesVisible)
			{
				_displaymissiles = missilesVisible;
				// the nations refresh their missile display when they recalculate their capacity
				RaiseNationUpdate(TTNationUpdateTypes.RECALCUTLATE_CAPACITY);
			}
		}
		#endregion

		#region super weapons
		public Dictionary<TechTreeSuperWeapon.WeaponTypes, TechTreeSuperWeapon> SuperWeapons
		{
			get { return _superWeapons; }
		}

		/// <summary>
		/// The super weapon this alliance researched; NONE until a research finished.
		/// </summary>
		public TechTreeSuperWeapon.WeaponTypes ChosenSuperWeapon
		{
			get { return _chosenSuperWeapon; }
		}

		public TechTreeSuperWeapon.WeaponStates GetSuperWeaponState(TechTreeSuperWeapon.WeaponTypes type)
		{
			TechTreeSuperWeapon superWeapon;
			if (_superWeapons.TryGetValue(type, out superWeapon))
			{
				return superWeapon.WeaponState;
			}
			return TechTreeSuperWeapon.WeaponStates.Idle;
		}

		/// <summary>
		/// Research done: the weapon becomes the chosen one and may be built; the others can no
		/// longer be researched.
		/// </summary>
		public void OnResearchedSuperWeapon(TechTreeSuperWeapon.WeaponTypes type)
		{
			TechTreeSuperWeapon researched;
			if (!_superWeapons.TryGetValue(type, out researched) ||
				researched.WeaponState != TechTreeSuperWeapon.WeaponStates.CanResearch)
			{
				return;
			}

			_chosenSuperWeapon = type;
			foreach (TechTreeSuperWeapon other in _superWeapons.Values)
			{
				if (other != researched && other.WeaponState == TechTreeSuperWeapon.WeaponStates.CanResearch)
				{
					SetSuperWeaponState(other, TechTreeSuperWeapon.WeaponStates.Idle);
				}
			}
			// announced last: the HUD button shows the latest announcement
			SetSuperWeaponState(researched, TechTreeSuperWeapon.WeaponStates.CanBuild);
		}

		public void OnBuiltSuperWeapon(TechTreeSuperWeapon.WeaponTypes type)
		{
			ChangeSuperWeaponState(type, TechTreeSuperWeapon.WeaponStates.CanBuild, TechTreeSuperWeapon.WeaponStates.CanUse);
		}

		/// <summary>
		/// The weapon is used up and has to be built again.
		/// </summary>
		public void OnUsedSuperWeapon(TechTreeSuperWeapon.WeaponTypes type)
		{
			ChangeSuperWeaponState(type, TechTreeSuperWeapon.WeaponStates.CanUse, TechTreeSuperWeapon.WeaponStates.CanBuild);
		}

		/// <summary>
		/// Announces the weapon's current state again (e.g. the stealth bomber is back and usable).
		/// </summary>
		public void TriggerSuperWeaponStateChange(TechTreeSuperWeapon superWeapon)
		{
			if (superWeapon != null)
			{
				RaiseSuperWeaponUpdate(superWeapon);
			}
		}

		private void OpenSuperWeaponResearch(bool announce)
		{
			if (_chosenSuperWeapon != TechTreeSuperWeapon.WeaponTypes.NONE)
			{
				return;
			}
			foreach (TechTreeSuperWeapon superWeapon in _superWeapons.Values)
			{
				if (superWeapon.WeaponState == TechTreeSuperWeapon.WeaponStates.Idle)
				{
					superWeapon.WeaponState = TechTreeSuperWeapon.WeaponStates.CanResearch;
					if (announce)
					{
						RaiseSuperWeaponUpdate(superWeapon);
					}
				}
			}
		}

		private void ChangeSuperWeaponState(TechTreeSuperWeapon.WeaponTypes type, TechTreeSuperWeapon.WeaponStates from, TechTreeSuperWeapon.WeaponStates to)
		{
			TechTreeSuperWeapon superWeapon;
			if (_superWeapons.TryGetValue(type, out superWeapon) && superWeapon.WeaponState == from)
			{
				SetSuperWeaponState(superWeapon, to);
			}
		}

		private void SetSuperWeaponState(TechTreeSuperWeapon superWeapon, TechTreeSuperWeapon.WeaponStates state)
		{
			superWeapon.WeaponState = state;
			RaiseSuperWeaponUpdate(superWeapon);
		}

		private void RaiseSuperWeaponUpdate(TechTreeSuperWeapon superWeapon)
		{
			EventHandler<SuperWeaponArgs> handler = SuperWeaponUpdateEvent;
			if (handler != null)
			{
				handler(this, new SuperWeaponArgs(superWeapon.WeaponType, superWeapon.WeaponState));
			}
		}
		#endregion
	}
}
