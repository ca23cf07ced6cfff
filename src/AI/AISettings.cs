using System;
using System.Linq;
using System.Collections.Generic;

namespace AI {
	public class AISettings {

		public const float AI_INITAL_ACTION_DELAY_MIN = 1f;
		public const float AI_INITAL_ACTION_DELAY_MAX = 5f;
		public const float AI_INTERACTION_INTERVAL_MIN = 2f;
		public const float AI_INTERACTION_INTERVAL_MAX = 4.5f;
		public const float AI_INTERACTION_FEATHER = 0.25f;
		public const float AI_AUTO_DEFENSE_MANUAL_PROBABILTY = 0.1f;
		public const float CRUISE_TO_NATION_FACTOR = 0.5f;
		public const int AI_SURRENDER_UPPER_TRIGGER = 7;
		public const int AI_SURRENDER_LOWER_TRIGGER = 2;
		public const float INTERCEPTION_REACH_FACTOR = 1.2f; //The reach of our rocket must be greater than this factor times the enemy.

		//Minimum reach of our rocket in deg by type to be considered for interception
		public const float REACH_CRUISE = 35f;
		public const float REACH_IRBM = 52f;
		public const float REACH_ICBM = 76f;
		public const float ROCKET_FLY_TIME = 5f;

		public const float DECISION_MAP_RECALC_INTERVAL = 5f;
		public const float WAIT_AFTER_LAUNCH_TIME = 30f;

		public const float FAST_PLAY_TIMESCALE = 3f;

		public const int MAX_HEALTH = 12;
		public const int ORDER_STACK_LENGTHS = 3;

		//TFT section
		//Trigger for TIT_FOR_TAT defensive actions.
		public const bool USE_TIT_FOR_TAT = false;

		//Trigger counts. Trigger will be randomly selected between a and b.
		public const int TIT_FOR_TAT_TRIGGER_N1 = 1;
		public const int TIT_FOR_TAT_TRIGGER_N3 = 2;
		public const int TIT_FOR_TAT_TRIGGER_N20 = 5;
		public const int TIT_FOR_TAT_TRIGGER_N100 = 12;

		//Number of draws a paroled nation will not make defensive actions against its parolee.
		public const int TIT_FOR_TAT_PAROLE_DRAWS = 12;

		//Number of draws a parolee must refrain from offensive actions against its deferresor to be eligible for amnesty.
		public const int TIT_FOR_TAT_PAROLE_CLEAN_DRAWS = 32;

		//Factor by which lower need will be fulfilled during parole.
		public const float TIT_FOR_TAT_PAROLE_FACTOR = 0.60f;
		//TFT section end

		public const float FIRST_STRIKE_RADIUS = 10.0f;
		public const float COUNTER_STRIKE_REACTION_TIME = 1.5f;

		//AI firstrike section
		//Probaility that the AI will decide to make its first strike. Chosen at start of each game.
		public const float AI_STANDARD_FIRST_STRIKE_PROBABILITY = 0.01f;

		//Minimum number of rockets an AI needs to have to make a first strike.
		public const int AI_STANDARD_FIRST_STRIKE_MIN_ROCKET_COUNT = 5;

		//First trike bandwagon probability section.
		//If true AIs will jump on first strike signal occasionally.
		public const bool AI_USE_JUMP_ON_FIRST_STRIKE_BANDWAGON = true;

		//Probability that an active AI without targeted fiend will jump on
		//first strike bandwagon when it receives a firststrike signal.
		public const float AI_JUMP_ON_FIRST_STRIKE_BANDWAGON_PROBABILTIY = 0.5f;
		//End firststrike section

		//AI counterstrike section.
		//Probability that an AI will counterstrike when it deems acceptable  (hit within counterstrike radius of its people or family).
		public const float AI_COUNTERSTRIKE_REACTION_PROB = 0.80f;

		//Time the AI takes to counterstrike
		public const float AI_COUNTERSTRIKE_REACTION_TIME = 2.0f;

		//Percentage of total nations required to be destoryed before an AI becomes angered and willing to counterstrike.
		public const float AI_COUNTERSTRIKE_NUM_NATIONS_TRIGGER = 0.2f;
		//End of counterstrike section

		//Crazyness section.
		/// If the total strength (rockets sum) of an alliance is higher than CRAZY_UPPER_TRIGGER * strength of its biggest supporter the alliance becomes "crazy"
		public const float CRAZY_UPPER_TRIGGER = 2.0f;

		/// If the total strength(rockets sums) of an alliance is lower than CARZY_LOWER_TRIGGER * strength of its biggest supporter the alliance becomes "crazy"
		public const float CRAZY_LOWER_TRIGGER = 0.20f;

		public const float AI_CRAZY_PROBABILITY_FIRSTSTRIKE = 0.05f;
		//End crazyness section

		private const float NEED_COOLDOWN = 0.15f;


		//Section Decision map calculation
		//Break down how alliances make attack decisions based on DistribtionMap.
		//Sums of the four values. All values range from 0.0 - 1.0

		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_ATTACKING = 0.6f; //X
		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_EXPANDING = 0.4f; //X

		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_ROCKTES = 0.2f; //Y
		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_LEAST_ROCKTES = 0.5f; //Y

		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_NATIONS = 0.6f; //Y
		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_LEAST_NATIONS = 0.2f; //Y

		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_HEALTHIEST = 0.1f; //Z
		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_UNHEALTHIEST = 0.4f; //Z

		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_RANDOM = 0.2f; // A

		//End of section


		//Various values used to make attack decisions, early wars, exxceptions etc.

		/// Ministers, manual defense etc. will avoid rocket trigger actions when rockets are below thios level and rely on use of machine guns
		public const int MIN_ROCKETS_NEEDED_FOR_FIRSTSTRIKE = 9;

		//Severity scale [1,2,...,10]. Higher severity without tit for tat reports a lead impact with a higher severity.
		//Leads to heavier reactions at targets.
		public const int SEVERITY_OF_TSAR_USE_IN_DM = 10;

		/// Time between HUD highlighting events
		public const float HUD_HIGHLIGHTING_COOLDOWN = 60.0f;
    	
		/// Time between HUD firststrike announcements
		public const float HUD_FIRSTSTRIKE_COOLDOWN = 15f;

		/// Probabilities the AI will research, build and use a superweapon
		public const float AI_RESEARCH_SUPERWEAPON_PROBABILTY = 0.25f;
		public const float AI_BUILD_SUPERWEAPON_PROBABILITY = 0.25f;
		public const float AI_USE_SUPERWEAPON_PROBABILITY = 0.20f;

		//Time it takes to research a superweapon
		public static Dictionary<TechTreeSuperWeapon.WeaponTypes, float> TIME_TO_RESEARCH_SUPERWEAPON = new Dictionary<TechTreeSuperWeapon.WeaponTypes, float>() {
			{TechTreeSuperWeapon.WeaponTypes.TSAR, 2 * 60},
			{TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER, 2 * 60},
		};

		//TIme it takes to build a superweapon
		public static Dictionary<TechTreeSuperWeapon.WeaponTypes, float> TIME_TO_BUILD_SUPERWEAPON = new Dictionary<TechTreeSuperWeapon.WeaponTypes, float>() {
			{TechTreeSuperWeapon.WeaponTypes.TSAR, 45},
			{TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER, WAIT_AFTER_LAUNCH_TIME},
		};

		public float _disarmNeed;
    
		private float _armCurrent;
		private float _armNormalized;
		private float _attackCurrent;
		private float _attackNormalized;
		private float _expansionCurrent;
		private float _expansionNormalized;
		private float _researchCurrent;
		private float _researchNormalized;
		private float _disarmCurrent;
		private float _disarmNormalized;

		public float _armNeed = 0.80f;
		public float _attackNeed = 0.70f;
		public float _expansionNeed = 0.10f;
		public float _researchNeed = 0.10f;

		public AISettings() {
			_armCurrent = ArmNeed;
			_attackCurrent = AttackNeed;
			_expansionCurrent = ExpansionNeed;
			_researchCurrent = ResearchNeed;
			_disarmCurrent = DisarmNeed;
			Normalize();
		}

		public void Normalize() {
			float _sum = _armCurrent + _attackCurrent + _expansionCurrent + _researchCurrent + _disarmCurrent;
			_armNormalized = _armCurrent / _sum;
			_attackNormalized = _attackCurrent / _sum;
			_expansionNormalized = _expansionCurrent / _sum;
			_researchNormalized = _researchCurrent / _sum;
			_disarmNormalized = _disarmCurrent /_sum;
		}

		public void Recalculate() {
			_armCurrent += (ArmNeed - 	_armCurrent) * NEED_COOLDOWN;
			_armCurrent = (float)Math.Round(_armCurrent, 2);

			_attackCurrent+= (AttackNeed - 	_attackCurrent) * NEED_COOLDOWN;
			_attackCurrent = (float)Math.Round(_attackCurrent, 2);

			_expansionCurrent += (ExpansionNeed - 	_expansionCurrent) * NEED_COOLDOWN;
			_expansionCurrent = (float)Math.Round(_expansionCurrent, 2);

			_researchCurrent += (ResearchNeed - 	_researchCurrent) * NEED_COOLDOWN;
			_researchCurrent = (float)Math.Round(_researchCurrent, 2);

			_disarmCurrent += (DisarmNeed - 	_disarmCurrent) * NEED_COOLDOWN;
			_disarmCurrent = (float)Math.Round(_disarmCurrent, 2);

			Normalize();
		}
		public float ArmNormalized { get { return _armNormalized; } }
		public float AttackNormalized { get { return _attackNormalized; } }
		public float ExpansionNormalized  { get { return _expansionNormalized; } }
		public float ResearchNormalized  {get { return _researchNormalized; } }
		public float DisarmNormalized  { get { return _disarmNormalized; } }


		public float ArmCurrent {
			get { return _armCurrent; }
			set { _armCurrent = (float)Math.Round(value.LimitToNeed(), 2);Normalize(); }
		}

		public float AttackCurrent {
			get { return _attackCurrent; }
			set { _attackCurrent = (float)Math.Round(value.LimitToNeed(), 2);Normalize(); }
		}

		public float DisarmCurrent {
			get { return _disarmCurrent; }
			set { _disarmCurrent = (float)Math.Round(value.LimitToNeed(), 2); Normalize(); }
		}

		public float ExpansionCurrent {
			get { return _expansionCurrent; }
			set { _expansionCurrent = (float)Math.Round(value.LimitToNeed(), 2);Normalize(); }
		}

		public float ResearchCurrent {
			get { return _researchCurrent; }
			set { _researchCurrent = (float)Math.Round(value.LimitToNeed(), 2);Normalize(); }
		}

		public float ArmNeed {
			get { return _armNeed; }
			set {
				if(value > 1.0) {
					value = 1.0f;
				}

				if(value < 0.0) {
					value = 0.0f;
				}
				_armNeed = value;

			}
		}

		public float AttackNeed {
			get { return _attackNeed; }
			set {
				if(value > 1.0) {
					value = 1.0f;
				}

				if(value < 0.0) {
					value = 0.0f;
				}
				_attackNeed = value;
			}
		}

		public float ExpansionNeed {
			get { return _expansionNeed; }
			set {
				if(value > 1.0) {
					value = 1.0f;
				}

				if(value < 0.0) {
					value = 0.0f;
				}
				_expansionNeed = value;
			}
		}

		public float ResearchNeed {
			get { return _researchNeed; }
			set {
				if(value > 1.0) {
					value = 1.0f;
				}

				if(value < 0.0) {
					value = 0.0f;
				}
				_researchNeed = value;
			}
		}

		public float DisarmNeed {
			get {
				return _disarmNeed;
			}
			set {
				if(value > 1.0) {
					value = 1.0f;
				}

				if(value < 0.0) {
					value = 0.0f;
				}
				_disarmNeed = value;
			}
		}
	}
}
