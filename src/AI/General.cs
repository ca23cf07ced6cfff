/*
 * Turns queued military orders into actions for the alliance this agent serves. Act pops the next
 * order and sends it to the attack, defend, auto-defend, first-strike or counter-strike handler;
 * any other type goes to OnCurrentActFailed. Attack and the strike handlers get a target from the
 * decision map, then either route a super weapon or a strike through the superior Subcommandante
 * or have one of their own nations launch a rocket. The defensive handlers ask a nation to launch
 * an interceptor and drop the threat from the rocket map. Each action taken is reported to the
 * decision map as a draw, and a tech-tree event records a usable super weapon for the next Attack
 * to spend.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace AI
{
    public class General : Agent
    {

        /// <summary>
        /// Set from the super-weapon event when a weapon reaches CanUse, and reset to NONE once
        /// Attack has used it, so NONE means no super weapon is pending.
        /// </summary>
        private TechTreeSuperWeapon.WeaponTypes superWeaponToUse;

        /// <summary>
        /// Init is called here so the accepted order list and the event subscription exist as soon
        /// as the agent is built.
        /// </summary>
        public General(Agent superior) : base(superior)
        {
            Init();
        }

        protected override void Init()
        {
            base.Init();
            // These are exactly the five types that Act's switch handles; any other order type
            // that reaches Act ends in OnCurrentActFailed.
            acceptedOrders = new List<Order.OrderType>() {
				Order.OrderType.Attack, 
				Order.OrderType.Defend,
				Order.OrderType.AutoDefend,
				Order.OrderType.CounterStrike,
				Order.OrderType.FirstStrike
			};
            // Updates are received only after construction; the pending weapon starts as NONE on
            // the next line.
            TechTree.SuperWeaponUpdateEvent += OnSuperWeaponUpdate;
            superWeaponToUse = TechTreeSuperWeapon.WeaponTypes.NONE;
        }

        public override void Act()
        {
            // OrderQueue pops High before Default before Low, and returns a None order when all
            // are empty, so an empty queue falls into the default branch.
            currentOrder = orderQueue.GetNextOrder();
            switch (currentOrder.Type)
            {
                case Order.OrderType.Attack:
                    Attack();
                    break;
                case Order.OrderType.Defend:
                    Defend();
                    break;
                case Order.OrderType.AutoDefend:
                    // AutoDefend takes its target and threat from the order itself, whereas Defend
                    // looks them up in the rocket map.
                    AutoDefend(currentOrder.nationInNeed, currentOrder.attackingWeapon);
                    break;
                case Order.OrderType.CounterStrike:
                    CounterStrike();
                    break;
                case Order.OrderType.FirstStrike:
                    FirstStrike();
                    break;
                default:
                    OnCurrentActFailed();
                    break;
            }
        }

        private void Attack()
        {
            // A null result means no enemy nation was chosen, and the order ends in
            // OnCurrentActFailed at the bottom.
            Nation nationToAttack = decisionMap.GetEnemyNationToAttack(superior, currentOrder.FocusOn);
            float distance;

            if (nationToAttack != null)
            {
                if (superWeaponToUse != TechTreeSuperWeapon.WeaponTypes.NONE && rnd.NextDouble() > .2f)
                {
                    // 80% chance to use -> make sure war is "normal" between the enemy
                    (superior as Subcommandante).RequestSuperWeapon(nationToAttack.transform.position, nationToAttack, null);
                    // TSAR use is reported SEVERITY_OF_TSAR_USE_IN_DM times, so it weighs more in
                    // the decision map than a stealth use, which is reported once.
                    if (superWeaponToUse == TechTreeSuperWeapon.WeaponTypes.TSAR)
                    {
                        for (int i = 0; i < AISettings.SEVERITY_OF_TSAR_USE_IN_DM; i++)
                            decisionMap.ReportDraw(DecisionMap.DrawType.TSARUse, DME.Alliance.AllianceName, nationToAttack.currentAllianceName);
                    }
                    else decisionMap.ReportDraw(DecisionMap.DrawType.StealthUse, DME.Alliance.AllianceName, nationToAttack.currentAllianceName);

                    // Clearing the pending weapon after confirming its use means later attacks
                    // fall back to rockets until another CanUse event arrives.
                    _dme.Alliance.SuperWeaponManager.ConfirmSuperWeaponUse();
                    superWeaponToUse = TechTreeSuperWeapon.WeaponTypes.NONE;
                }
                else
                {
                    // ToList makes a copy, so the shuffle below reorders only this local list and
                    // not the alliance's Nations.
                    List<Nation> attackingNations = DME.Alliance.Nations.ToList();
                    attackingNations.Shuffle();      // Sort to attack with the random first nation who can
                    foreach (Nation n in attackingNations)
                    {
                        if (n.currentstate == Nation.State.active)
                        {
                            if (nationToAttack.Position.sqrMagnitude < 2)   // nationToAttack seems to have no position (error)
                                nationToAttack.Position = new Vector3(1, 0, 1);
                            // Squared distances are compared against squared reach values, which
                            // avoids a square root; for example, a reach of 10 becomes 100, and a
                            // target 8 away (64) is within it.
                            distance = (nationToAttack.Position - n.Position).sqrMagnitude;

                            // distance > ArmTechLimit^2 && HighestValidTech rocket is hightechR

                            if (distance > Mathf.Pow(AISettings.REACH_ICBM, 2))
                            {
                                // Beyond ICBM reach this nation is skipped and the next shuffled
                                // one is tried; if no nation qualifies, the loop ends without a
                                // launch.
                                continue;   // could not reach the nationToAttack
                            }
                            else if (distance > Mathf.Pow(AISettings.REACH_IRBM, 2) && n.HasRocketOfType(RocketController.TYPE_ICBM))   // distance > 52  ==  lightR.valid^2 || midR.valid^2
                            {
                                // HighTech
                                n.RequestRocketLaunch(this, nationToAttack.Position, nationToAttack);
                                decisionMap.ReportDraw(DecisionMap.DrawType.Attack, DME.Alliance.AllianceName, nationToAttack.currentAllianceName);
                                // Beyond IRBM reach only an ICBM qualifies; the break ends the
                                // search after the first launch, so one Attack fires at most one
                                // rocket.
                                break;
                            }
                            else if (distance > Mathf.Pow(AISettings.REACH_CRUISE, 2))       // LightTech distance > 35
                            {
                                // Mediumtech
                                if (n.HasRocketOfType(RocketController.TYPE_IRBM) || n.HasRocketOfType(RocketController.TYPE_ICBM))
                                {
                                    // Between cruise and IRBM reach, either an IRBM or an ICBM is
                                    // enough.
                                    n.RequestRocketLaunch(this, nationToAttack.Position, nationToAttack);
                                    decisionMap.ReportDraw(DecisionMap.DrawType.Attack, DME.Alliance.AllianceName, nationToAttack.currentAllianceName);
                                    break;
                                }
                            }
                            else if (n.HasRocketOfType(RocketController.TYPE_CRUISE) || n.HasRocketOfType(RocketController.TYPE_IRBM) || n.HasRocketOfType(RocketController.TYPE_ICBM))       // Someway launchable                            
                            {
                                // Within cruise reach, any of the three rocket types can fire.
                                n.RequestRocketLaunch(this, nationToAttack.Position, nationToAttack);
                                decisionMap.ReportDraw(DecisionMap.DrawType.Attack, DME.Alliance.AllianceName, nationToAttack.currentAllianceName);
                                break;
                            }
                        }
                    }
                }
                // This is set after every Attack that found a target, whether or not a rocket or
                // super weapon was actually launched.
                _aiSettings.ArmCurrent = 1;
                OnCurrentActFailed();
            }
            else
            {
                OnCurrentActFailed();
            }
        }

        /// <summary>
        /// A public entry that runs the same interception path as an AutoDefend order, without
        /// going through the order queue.
        /// </summary>
        public void PlayerAutoDefend(Nation nation, Weapon weapon)
        {
            AutoDefend(nation, weapon);
        }

        private void AutoDefend(Nation theAttackedOne, Weapon theAttackingWeapon)
        {
            if (theAttackingWeapon.IsFlaggedForInterception)     // How this WQeapon was already selected; So ignore this thread
            {
                return;
            }
            // Flagging before the launch request makes any later call for the same weapon return
            // at the check above, so each weapon gets one interceptor request.
            theAttackingWeapon.FlagForInterception();
            theAttackedOne.RequestInterceptorLaunch(this, theAttackingWeapon);

            // Also remove this rocket from the rocketmap if it is a rocket
            if (theAttackingWeapon.GetType() == typeof(Rocket))
            {
                // The GetType comparison matches only the exact Rocket type, so instances of
                // subclasses stay in the rocket map.
                rocketMap.RemoveRocket((Rocket)theAttackingWeapon);
            }
            // Defence draws are reported against neutral, since no enemy alliance is attributed
            // here.
            decisionMap.ReportDraw(DecisionMap.DrawType.Defend, DME.Alliance.AllianceName, Alliance.Name.neutral);
        }

        private void Defend()
        {
            // Each Defend order handles only the single nearest rocket threatening this alliance.
            RocketMapEntry currentMapEntry = rocketMap.GetNearestRocket(DME.Alliance);
            Weapon theAttackingWeapon = null;
            if (currentMapEntry != null) 
                theAttackingWeapon = currentMapEntry.Rocket;

            // Search among our nations the one which is the target of the incoming rocket   
            if (theAttackingWeapon != null)
            {
                // Get all Nations with interceptors
                List<Nation> nationsWithInterceptors = DME.Alliance.Nations.FindAll(e => e.HasRocketOfType(RocketController.TYPE_CRUISE));

                // Sort them by distance to rocket target point
                nationsWithInterceptors.Sort((n1, n2) =>
                {
                    // Distance is measured from each candidate to the rocket's target point, not
                    // to the rocket, so the nation nearest the impact comes first.
                    float c1 = (n1.transform.position - theAttackingWeapon.target).sqrMagnitude;
                    float c2 = (n2.transform.position - theAttackingWeapon.target).sqrMagnitude;
                    return c1.CompareTo(c2);
                });

                // Get nearest one
                Nation nationStartingInterceptor = null;
                // The list is sorted in ascending order, so the first active nation is the nearest
                // active one; inactive nations are skipped.
                foreach (Nation n in nationsWithInterceptors)
                {
                    if (n.currentstate == Nation.State.active)
                    {
                        nationStartingInterceptor = n;
                        break;
                    }
                }

                if (nationStartingInterceptor != null)
                {
                    // The chosen nation must be within 42 units of the target. Since 42 squared is
                    // 1764, a nation 40 away (1600) launches, while one 45 away (2025) fails the
                    // order.
                    if ((nationStartingInterceptor.transform.position - theAttackingWeapon.target).sqrMagnitude <= Mathf.Pow(42, 2))     // 4* 14 -1;
                    {
                        nationStartingInterceptor.RequestInterceptorLaunch(this, theAttackingWeapon);
                        if (theAttackingWeapon.GetType() == typeof(Rocket))
                        {
                            rocketMap.RemoveRocket((Rocket)theAttackingWeapon);
                        }

                        decisionMap.ReportDraw(DecisionMap.DrawType.Defend, DME.Alliance.AllianceName, Alliance.Name.neutral);
                    }
                    else
                    {
                        OnCurrentActFailed();
                    }
                }
                else if (rnd.NextDouble() < .5f)
                {
                    // no Interceptor available, fire back
                    Order fireBackOrder = new Order(Order.OrderType.Attack, Order.OrderPrio.High);
                    // The fire-back targets the alliance that owns the incoming weapon.
                    fireBackOrder.FocusOn = theAttackingWeapon.allianceName;
                    SetOrder(fireBackOrder);
                    // Act is re-entered at once, so the next queued order is processed in this
                    // same step, with High served first by OrderQueue.
                    Act();
                }
                else
                {
                    OnCurrentActFailed();
                }
            }
            else
            {
                OnCurrentActFailed();
            }
        }

        public void FirstStrike()
        {
            // This uses the same target lookup as Attack, but the strike itself is delegated to
            // the superior.
            Nation nationToAttack = decisionMap.GetEnemyNationToAttack(superior, currentOrder.FocusOn);
            if (nationToAttack != null)
            {
                (superior as Subcommandante).RequestFirstStrike(nationToAttack);
                decisionMap.ReportDraw(DecisionMap.DrawType.FirstStrike, DME.Alliance.AllianceName, nationToAttack.currentAllianceName);
            }
            else
            {
                OnCurrentActFailed();
            }
        }

        public void CounterStrike()
        {
            // Execute a FirstStrike back
            if (rnd.NextDouble() < AISettings.AI_COUNTERSTRIKE_REACTION_PROB)
            {
                // When the random roll fails, no strike is scheduled and the order fails instead.
                Shell.Instance.CallDelayed(CounterStrikeExec, AISettings.AI_COUNTERSTRIKE_REACTION_TIME);    // make the counterstrike delayed, so in case no nation researched intercepting weapon, one can be researched.
            }
            else
            {
                OnCurrentActFailed();
            }
        }

        public void CounterStrikeExec()
        {
            // The attacker is read and cleared in one step, so a second delayed run finds null and
            // ends in OnCurrentActFailed.
            Alliance attackingAlliance = (superior as Subcommandante).firstStrikeAttackingAlliance;
            (superior as Subcommandante).firstStrikeAttackingAlliance = null;   // Reset

            if (attackingAlliance != null)
            {
                // The float cast avoids integer division. For example, 1 attacking nation against
                // 6 of our own gives 0.167, below 0.2, so a plain Attack is used; 2 against 6
                // gives 0.333, and a counter strike follows.
                if (((float)attackingAlliance.Nations.Count / DME.Alliance.Nations.Count) < 0.2f)
                {
                    // The attacking Alliance is really small, attack it
                    currentOrder = new Order(Order.OrderType.Attack, Order.OrderPrio.High);
                    currentOrder.FocusOn = attackingAlliance.AllianceName;
                    // Attack reads currentOrder.FocusOn, which is why the new order is stored in
                    // currentOrder before the call.
                    Attack();
                }
                else
                {
                    List<Nation> nations = attackingAlliance.Nations;
                    nations.Shuffle();      // randomize lists order        
                    if (nations.Count > 0)
                    {
                        Nation n = null;
                        // After the shuffle, this picks a random nation that started in the
                        // attacking alliance, falling back to any of its current nations.
                        n = nations.FirstOrDefault(m => m.StartAllianceName == attackingAlliance.AllianceName);
                        if (n == null)
                        {
                            n = nations.First();
                        }
                        (superior as Subcommandante).RequestCounterStrike(n);
                        decisionMap.ReportDraw(DecisionMap.DrawType.CounterStrike, DME.Alliance.AllianceName, Alliance.Name.neutral);
                    }
                    else
                    {
                        OnCurrentActFailed();
                    }
                }
            }
            else
            {
                OnCurrentActFailed();
            }

        }

        private void OnSuperWeaponUpdate(object sender, SuperWeaponArgs e)
        {
            // Other states leave the pending weapon unchanged, so a usable weapon stays selected
            // until Attack spends it.
            if (e.WeaponState == TechTreeSuperWeapon.WeaponStates.CanUse)
            {
                superWeaponToUse = e.WeaponType;
            }
        }
    }
}
