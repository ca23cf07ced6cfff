/*
 * Agents form a chain of command: an agent without a superior creates its own AISettings and takes
 * the DecisionMap and RocketMap singletons, while a subordinate shares its superior's settings,
 * maps, DME and TechTree by reference. Superiors queue work through SetOrder, and a subclass's Act
 * carries out the next queued order. DefenseMinister builds on a random eligible nation,
 * preferring a pending superweapon, then cruise rockets up to a quota, then ICBMs and IRBMs. It
 * disarms spare cruise rockets before the biggest rockets of the best-armed nation, and reports
 * each build or disarm to the decision map.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace AI
{
	//base class for all agents
	public class Agent {

		/// <summary>
		/// Agent this one takes orders from; null marks a top-level agent whose Init creates fresh
		/// settings instead of sharing them.
		/// </summary>
		protected Agent superior;
		protected System.Random rnd;
		protected OrderQueue orderQueue;
		protected AIGame aiGame;
		protected Order currentOrder;
		protected AISettings _aiSettings;
		protected List<Order.OrderType> acceptedOrders;
		protected DecisionMap decisionMap;
		protected DecisionMapEntry _dme;
		protected RocketMap rocketMap;
		protected TechTree _techTree;

		/// <summary>
		/// Initializes a new instance of the <see cref="AI.Agent"/> class.
		/// </summary>
		/// <param name='superior'>
		/// Superior.
		/// </param>
		public Agent(Agent superior = null) {
			this.superior = superior;

		}

		~Agent() {
			aiGame = null;
		}

		/// <summary>
		/// A subordinate copies its superior's settings, maps, DME and TechTree here, so the
		/// superior must have finished its own Init first.
		/// </summary>
		protected virtual void Init() {
			// Top-level agents will be instantiated by AIGame.
			// Others will have their superior's settings reference passed to them.
			if(superior == null) {
				// Subordinates receive this same object, so any change they make to current needs
				// alters the weights their superior reads.
				this._aiSettings = new AISettings();
				this.decisionMap = DecisionMap.Instance;
				this.rocketMap = RocketMap.Instance;
			} else {
				this._aiSettings = superior._aiSettings;
				this.decisionMap = superior.decisionMap;
				this.rocketMap = superior.rocketMap;
				this._dme = superior.DME;
				this._techTree = superior.TechTree;
			}
			this.rnd = new System.Random();
			this.orderQueue = new OrderQueue();
			this.aiGame = AIGame.Instance;
		}

		/// <summary>
		/// Sets the order. Will be called by superiors to give a task to their subordinates.
		/// </summary>
		/// <param name='order'>
		/// Order.
		/// </param>
		public void SetOrder(Order order) {
			// Orders whose type is not in acceptedOrders are dropped without notice.
			if(this.acceptedOrders.Contains(order.Type)) {
				this.orderQueue.InsertOrder(order);
			}
		}

		/// <summary>
		/// Does nothing here; subclasses override it to take and carry out their next order.
		/// </summary>
		public virtual void Act() {}

		public void OnCurrentActFailed() {}

		/// <summary>
		/// Settings
		/// </summary>
		/// <returns>
		/// The from ai.
		/// </returns>
		public AISettings SettingsFromAI {
			get {
				return _aiSettings;
			}
		}

		public DecisionMapEntry DME {
			get { return _dme; }
		}

		public TechTree TechTree {
			get { return _techTree; }
		}

	}

	//the defense minister handles rocket related things (build and disarm)
	public class DefenseMinister : AI.Agent {
		/// <summary>
		/// Superweapon type the tech tree has reported as buildable; NONE means nothing is pending,
		/// and Arm resets it to NONE after building.
		/// </summary>
		TechTreeSuperWeapon.WeaponTypes superWeaponToBuild;

		public DefenseMinister(Agent superior) : base(superior) {
			Init();
		}

		protected override void Init() {
			base.Init();
			this.acceptedOrders = new List<Order.OrderType>{
				Order.OrderType.Arm,
				Order.OrderType.Disarm
			};

			TechTree.SuperWeaponUpdateEvent += OnSuperWeaponUpdate;
			superWeaponToBuild = TechTreeSuperWeapon.WeaponTypes.NONE;
		}

		public override void Act() {
			//get the current order
			currentOrder = orderQueue.GetNextOrder();

			//based on order type:
			switch(currentOrder.Type) {
			case Order.OrderType.Arm:
			Arm();
			break;
			case Order.OrderType.Disarm:
			Disarm();
			break;
			default:
			OnCurrentActFailed();
			break;
			}
		}

		//build rockets of lowest sevrity but the first
		private void Arm() {
			//get a list of all active nations
			List<Nation> nations = DME.Alliance.Nations.ToList();
			// Shuffling makes the first active nation that can build rockets a random pick rather
			// than always the same one.
			nations.Shuffle();
			Nation nation = null;
			foreach(Nation n in nations) {
				if(n.currentstate == Nation.State.active && n.CanBuildRockets) {
					nation = n;
					break;
				}
			}

			if(nation != null) {

				// A pending superweapon is built with probability
				// AI_BUILD_SUPERWEAPON_PROBABILITY, 25 percent; otherwise the turn falls through
				// to rocket building and the superweapon stays pending.
				if(superWeaponToBuild != TechTreeSuperWeapon.WeaponTypes.NONE && rnd.NextDouble() < AISettings.AI_BUILD_SUPERWEAPON_PROBABILITY ) {
					DME.Alliance.SuperWeaponManager.BuildSuperWeapon();
					superWeaponToBuild = TechTreeSuperWeapon.WeaponTypes.NONE;
				} else if (DME.NumRocketsOfType[RocketController.TYPE_CRUISE] < Mathf.Floor(DME.NumNations * AISettings.CRUISE_TO_NATION_FACTOR)) {
					// Reached when the alliance holds fewer cruise rockets than floor(NumNations ×
					// CRUISE_TO_NATION_FACTOR); with 5 nations the quota is floor(2.5) = 2. A
					// nation without a cruise rocket builds one, otherwise it tries ICBM, then
					// IRBM.
					if(nation.NumRocketsOfType(RocketController.TYPE_CRUISE) == 0) {
						nation.BuildRocket(this, RocketController.TYPE_CRUISE);
						decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance.AllianceName, Alliance.Name.neutral);
					} else {
						if(nation.CanBildRocketOfType(RocketController.TYPE_ICBM)){
							nation.BuildRocket(this, RocketController.TYPE_ICBM);
							decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance.AllianceName, Alliance.Name.neutral);
						} else {
							if(nation.CanBildRocketOfType(RocketController.TYPE_IRBM)){
								nation.BuildRocket(this, RocketController.TYPE_IRBM);
								decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance.AllianceName, Alliance.Name.neutral);
							} else if (nation.NumRocketsOfType(RocketController.TYPE_CRUISE) > 1) {
								// Nothing else can be built but this nation holds more than one
								// cruise rocket, so the turn is spent disarming instead.
								Disarm();
							} else {
								// With no build possible, a coin flip sets expansion or research
								// current need to 1.0; the setter renormalizes the shared weights,
								// so later decisions lean toward that activity.
								if(rnd.NextDouble() < 0.5) {
									this._aiSettings.ExpansionCurrent = 1.0f;
									OnCurrentActFailed();
								} else {
									this._aiSettings.ResearchCurrent = 1.0f;
									OnCurrentActFailed();

								}
							}
						}
					}
				} else {
					// Cruise quota met: build the highest type this nation allows, ICBM before
					// IRBM, with the same fallbacks as above.
					if(nation.CanBildRocketOfType(RocketController.TYPE_ICBM)){
						nation.BuildRocket(this, RocketController.TYPE_ICBM);
						decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance.AllianceName, Alliance.Name.neutral);
					} else {
						if(nation.CanBildRocketOfType(RocketController.TYPE_IRBM)){
							nation.BuildRocket(this, RocketController.TYPE_IRBM);
							decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance.AllianceName, Alliance.Name.neutral);
						} else if (nation.NumRocketsOfType(RocketController.TYPE_CRUISE) > 1) {
							Disarm();
						} else {
							if(rnd.NextDouble() < 0.5) {
								this._aiSettings.ExpansionCurrent = 1.0f;
								OnCurrentActFailed();
							} else {
								this._aiSettings.ResearchCurrent = 1.0f;
								OnCurrentActFailed();

							}
						}
					}
				}
			} else {
				// No active nation can build, so need is shifted to expansion or research as in
				// the fallbacks above.
				if(rnd.NextDouble() < 0.5) {
					this._aiSettings.ExpansionCurrent = 1.0f;
					OnCurrentActFailed();
				} else {
					this._aiSettings.ResearchCurrent = 1.0f;
					OnCurrentActFailed();

				}
			}

		}

		//disarms rokcets of highest severity except from last nation
		private void Disarm() {
			//get a list of all active nations
			List<Nation> nations = DME.Alliance.Nations.ToList();
			nations.Shuffle();
			Nation nation = null;
			int maxRockets = 0;
			Nation spareCruiseNation = null;
			// The first active nation with more than one cruise rocket ends the search; until then
			// the active nation with the strictly highest rocket total is kept, so ties go to the
			// earlier nation in shuffled order and a nation with zero rockets is never picked.
			foreach(Nation n in nations) {
				if(n.currentstate == Nation.State.active) {
					// this essentially is what makes nations with 1 cuise idle.
					if(n.NumRocketsOfType(RocketController.TYPE_CRUISE) > 1) {
						spareCruiseNation = n;
						break;
					}

					if(n.TotalRockets > maxRockets) {
						maxRockets = n.TotalRockets;
						nation = n;
					}
				}
			}

			if(spareCruiseNation != null) {
				spareCruiseNation.DisarmRocket(this, RocketController.TYPE_CRUISE);
				decisionMap.ReportDraw(DecisionMap.DrawType.Disarm, DME.Alliance.AllianceName, Alliance.Name.neutral);
			} else if(nation != null) {
				// Removes one rocket of the highest type present: ICBM, then IRBM, then cruise.
				if(nation.HasRocketOfType(RocketController.TYPE_ICBM)) {
					nation.DisarmRocket(this, RocketController.TYPE_ICBM);
					decisionMap.ReportDraw(DecisionMap.DrawType.Disarm, DME.Alliance.AllianceName, Alliance.Name.neutral);
				} else {
					if(nation.HasRocketOfType(RocketController.TYPE_IRBM)){
						nation.DisarmRocket(this, RocketController.TYPE_IRBM);
						decisionMap.ReportDraw(DecisionMap.DrawType.Disarm, DME.Alliance.AllianceName, Alliance.Name.neutral);
					} else if (nation.HasRocketOfType(RocketController.TYPE_CRUISE)) {
						nation.DisarmRocket(this, RocketController.TYPE_CRUISE);
						decisionMap.ReportDraw(DecisionMap.DrawType.Disarm, DME.Alliance.AllianceName, Alliance.Name.neutral);
					} else {
						OnCurrentActFailed();
					}
				}
			} else {
				OnCurrentActFailed();
			}
		}

		/// <summary>
		/// Only the CanBuild state records the weapon type; other states leave any pending choice
		/// untouched.
		/// </summary>
		private void OnSuperWeaponUpdate(object sender, SuperWeaponArgs e) {
			if(e.WeaponState == TechTreeSuperWeapon.WeaponStates.CanBuild) {
				superWeaponToBuild = e.WeaponType;
			}
		}

	}


}
