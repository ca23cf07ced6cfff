/*
 * Runs one alliance's AI tick by tick. Act first lets CheckModeChange switch the mode, then runs
 * that mode's behaviour, which mostly rolls a random number, picks an order type and passes it by
 * SetOrder then Act to one of four ministers. Other code calls in through entry points: first
 * strikes from every able nation toward a point, reports that make other AIs counter or join a
 * strike, attack warnings that can trigger defence, and surrender, which stops the wrapper and
 * releases all nations. Decision-map registration and scene lookups happen once, in Init; Reset
 * only rebuilds the tech tree, the flags and the ministers. Player wrappers use the same class but
 * skip the reactions guarded by IsPlayer.
 */
using System;
using System.Linq;
using UnityEngine;

namespace AI
{
    public class Subcommandante : Agent
    {
        public enum Mode { StandByAtBeginning, TowardsTrueEnding, Standard, TitForTat, Crazy ,Surrender };

        public int index = 0;

        private Mode _commandMode;

        private Alliance.Name _assignedAllianceName;

        private AIWrapper _wrapper;
        
        /// <summary>
        /// Kept so that Reset can build a fresh TechTree from the same starting values.
        /// </summary>
        private int[] techTreeStart;

        private DefenseMinister defenseMinister;
        private InteriorMinister interiorMinister;
        private ResearchMinister researchMinister;
        private General general;
        /// <summary>
        /// Set in ReportFirstStrikeFrom just before the General receives the CounterStrike order,
        /// so the attacker is on record while that order is handled.
        /// </summary>
        public Alliance firstStrikeAttackingAlliance;

        /// <summary>
        /// Latches for CheckForCrazy and CheckForSurrender: the mode only changes after the
        /// alliance first grows past the upper trigger and later falls past the lower one. Init and
        /// Reset clear both.
        /// </summary>
        private bool isWorldLeader = false;
        private bool wasBig = false;

        /// <summary>
        /// Makes the tutorial branch of ReportAttackWarning run for the first warning only; AI
        /// agents set it without showing anything.
        /// </summary>
        private bool tutorialisdone;

        private Menuswitcher menuswitcher;

        public SuperWeaponBaseBuilder superWeaponBaseBuilder;

        private string _TMPisAttacking = string.Empty;

        /// <summary>
        /// Fields must be set before Init runs at the end, because Init builds the tech tree from
        /// techTreeStart.
        /// </summary>
        public Subcommandante(Alliance.Name allianceName, int[] techTreeStart, AIWrapper wrapper) : base(null)
        {
            _commandMode = Mode.StandByAtBeginning;
            _assignedAllianceName = allianceName;
            _wrapper = wrapper;
            this.techTreeStart = techTreeStart;
            Init();
        }


        /// <summary>
        /// Registers this agent with the decision map and keeps the returned entry in _dme. The
        /// scene must contain a GameObject named SuperWeaponBaseBuilder with that component, or the
        /// lookup below fails with a null reference.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            _techTree = new TechTree(techTreeStart);
            _dme = decisionMap.RegisterAI(this);
            isWorldLeader = false;
            wasBig = false;

            BuildOrderChain();

            menuswitcher = Shell.Instance.Menuswitcher;
            superWeaponBaseBuilder = GameObject.Find("SuperWeaponBaseBuilder").GetComponent<SuperWeaponBaseBuilder>();
        }



        
        /// <summary>
        /// Does not register with the decision map again or repeat the scene lookups. New ministers
        /// replace the old ones, so any order they held is dropped.
        /// </summary>
        public void Reset()
        {
            this._commandMode = Mode.StandByAtBeginning;

            _techTree = new TechTree(techTreeStart);
            isWorldLeader = false;
            wasBig = false;
            BuildOrderChain();
        }



        
        /// <summary>
        /// Each minister gets this agent as its owner; the mode handlers talk to them only through
        /// SetOrder followed by Act.
        /// </summary>
        private void BuildOrderChain()
        {
            defenseMinister = new DefenseMinister(this);
            general = new General(this);
            interiorMinister = new InteriorMinister(this);
            researchMinister = new ResearchMinister(this);
        }


        /// <summary>
        /// The mode check comes first so that a switch, for example from Standard to Surrender,
        /// already takes effect this tick.
        /// </summary>
        public void Act()
        {
            CheckModeChange();
            switch (CommandMode)
            {
                case Mode.StandByAtBeginning:
                    ActStandByAtBeginning();
                    break;
                case Mode.TowardsTrueEnding:
                    ActTowardsTrueEnding();
                    break;
                case Mode.Standard:
                    ActStandard();
                    break;

                case Mode.TitForTat:
                    ActTitForTat();
                    break;

                case Mode.Crazy:
                    ActCrazy();
                    break;
                case Mode.Surrender:
                    ActSurrender();
                    break;

                default: break;
            }

            //skewing neds to current situation
            _aiSettings.Recalculate();
        }

        /// <summary>
        /// The roll is split into buckets by subtracting each share: below 0.4 does nothing, 0.4 to
        /// 0.7 researches, and the rest expands. For example 0.55 becomes 0.15 after the first
        /// subtraction, which is below 0.3, so research is chosen. Since the roll is below 1, the
        /// last test always passes.
        /// </summary>
        private void ActStandByAtBeginning()
        {
            double randomForAction = rnd.NextDouble();

            //Do nothing
            if (randomForAction < 0.4f)
            {
                return;
            }

            //Research
            randomForAction -= 0.4f;
            if (randomForAction < 0.3f)
            {
                researchMinister.SetOrder(new Order(Order.OrderType.Research, Order.OrderPrio.Default));
                researchMinister.Act();
                return;
            }

            //Expansion
            randomForAction -= 0.3f;
            if (randomForAction < 0.3f)
            {
                interiorMinister.SetOrder(new Order(Order.OrderType.Expand, Order.OrderPrio.Default));
                interiorMinister.Act();
                return;
            }
        }


        /// <summary>
        /// Compares rockets per nation with the player's alliance and orders a disarm only when
        /// this alliance has more; otherwise the tick does nothing. With zero nations the float
        /// division gives infinity or NaN instead of throwing, and a NaN comparison is false.
        /// </summary>
        private void ActTowardsTrueEnding()
        {
            float numRocketPerNation = (float)DME.NumRocketsTotal / DME.NumNations;
            float numPlayerRocketPerNation = (float)aiGame.PlayerAI.SC.DME.NumRocketsTotal / aiGame.PlayerAI.SC.DME.NumNations;

            if (numRocketPerNation > numPlayerRocketPerNation)
            {
                defenseMinister.SetOrder(new Order(Order.OrderType.Disarm, Order.OrderPrio.Default));
                defenseMinister.Act();
                return;
            }
        }

        /// <summary>
        /// A chance of a spontaneous first strike comes first and ends the tick if taken. Otherwise
        /// one roll walks the five normalised weights in order attack, arm, expand, research,
        /// disarm. For example, with attack 0.2 and arm 0.3, a roll of 0.35 becomes 0.15 after
        /// subtracting attack and falls in the arm bucket. If the weights together don't cover the
        /// roll, nothing is ordered.
        /// </summary>
        private void ActStandard()
        {
            //decide on spontaneous firs strike?
            if (DecideOnSpontaneousFirstStrike())
            {
                return;
            }
            
            double randomForAction = rnd.NextDouble();
            
            //Attack
            if (randomForAction < _aiSettings.AttackNormalized)
            {
                general.SetOrder(new Order(Order.OrderType.Attack, Order.OrderPrio.Default));
                general.Act();
                return;
            }

            //Armice
            randomForAction -= _aiSettings.AttackNormalized;
            if (randomForAction < _aiSettings.ArmNormalized)
            {
                defenseMinister.SetOrder(new Order(Order.OrderType.Arm, Order.OrderPrio.Default));
                defenseMinister.Act();
                return;
            }

            //Expansion
            randomForAction -= _aiSettings.ArmNormalized;
            if (randomForAction < _aiSettings.ExpansionNormalized)
            {
                interiorMinister.SetOrder(new Order(Order.OrderType.Expand, Order.OrderPrio.Default));
                interiorMinister.Act();
                return;
            }

            //Research
            randomForAction -= _aiSettings.ExpansionNormalized;
            if (randomForAction < _aiSettings.ResearchNormalized)
            {
                researchMinister.SetOrder(new Order(Order.OrderType.Research, Order.OrderPrio.Default));
                researchMinister.Act();
                return;
            }
            //Disarm
            randomForAction -= _aiSettings.ResearchNormalized;
            if (randomForAction < _aiSettings.DisarmNormalized)
            {
                defenseMinister.SetOrder(new Order(Order.OrderType.Disarm, Order.OrderPrio.Default));
                defenseMinister.Act(); 
                return;
            }
        }

        /// <summary>
        /// A spontaneous first strike sends the agent back to Standard. Otherwise, if the decision
        /// map has a positive stack of grievances, a high-priority attack goes to the most evil
        /// alliance about two times in three and to a random listed alliance otherwise. With no
        /// entry or an empty stack the mode falls back to Standard and acts in that mode in the
        /// same tick.
        /// </summary>
        private void ActTitForTat()
        {
            if (DecideOnSpontaneousFirstStrike())
            {
                _commandMode = Mode.Standard;
                return;
            }

            TitForTat titForTat = decisionMap.GetTitForTatEntries(AssignedAllianceName);

            if (titForTat != null)
            {
                if (titForTat.CummulatedStack > 0)
                {
                    Order strikeOrder = new Order(Order.OrderType.Attack,Order.OrderPrio.High);
                    if (rnd.NextDouble() < 0.6666f)
                    {
                        strikeOrder.FocusOn = titForTat.GetMostEvilAllianceName();
                    }
                    else
                    {
                        strikeOrder.FocusOn = titForTat.GetRandomAllianceName();
                    }

                    general.SetOrder(strikeOrder);
                    general.Act();
                }
                else
                {
                    CommandMode = Mode.Standard;
                    ActStandard();
                }
            }
            else
            {
                CommandMode = Mode.Standard;
                ActStandard();
            }
        }

        /// <summary>
        /// First rolls for a high-priority first strike. Failing that, it replaces all five current
        /// weights with random values, recalculates, and acts as Standard, which can itself still
        /// start a spontaneous first strike.
        /// </summary>
        private void ActCrazy()
        {
            if (rnd.NextDouble() < AISettings.AI_CRAZY_PROBABILITY_FIRSTSTRIKE)
            {
                general.SetOrder(new Order(Order.OrderType.FirstStrike, Order.OrderPrio.High));
                general.Act();
                return;
            }

            _aiSettings.ArmCurrent = (float)rnd.NextDouble();
            _aiSettings.AttackCurrent = (float)rnd.NextDouble();
            _aiSettings.DisarmCurrent = (float)rnd.NextDouble();
            _aiSettings.ExpansionCurrent = (float)rnd.NextDouble();
            _aiSettings.ResearchCurrent = (float)rnd.NextDouble();
            _aiSettings.Recalculate();
            
            ActStandard();
        }

        private void ActSurrender()
        {
            // SurrenderNow stops the wrapper's game, so this normally runs once per agent.
            SurrenderNow();
        }

        #region mode changes

        /// <summary>
        /// Only Standard and TitForTat can leave their mode here. Surrender is checked first, so it
        /// takes precedence over Crazy in the same tick.
        /// </summary>
        void CheckModeChange()
        {
            switch (_commandMode)
            {
                case Mode.StandByAtBeginning:
                    break;
                case Mode.TowardsTrueEnding:

                    break;
                case Mode.Standard:
                    if (!CheckForSurrender() && !CheckForCrazy())
                    {
                        CheckEnterTFT();
                    }
                    break;

                case Mode.TitForTat:
                    if (!CheckForSurrender())
                    {
                        CheckForCrazy();
                    }
                    break;

                case Mode.Crazy:
                    break;
                case Mode.Surrender:

                    break;
            }
        }

        public Mode CommandMode { get { return _commandMode; } set { _commandMode = value; } }


        private bool CheckEnterTFT()
        {
            return false;
        }

        /// <summary>
        /// The share is member count divided by 112 split across players. For example, with 4
        /// players the divisor is 28, and 21 nations give 0.75. Passing the upper trigger only sets
        /// the latch; a later drop below the lower trigger switches to Crazy and returns true. If
        /// NumberOfPlayers were zero the divisor would be infinity and the share 0.
        /// </summary>
        private bool CheckForCrazy()
        {
            //70% of the all Nations
            if (!isWorldLeader && DME.Alliance.Nations.Count / (112f / aiGame.NumberOfPlayers) > AISettings.CRAZY_UPPER_TRIGGER)
            {
                isWorldLeader = true;
            }
            else if (isWorldLeader && DME.Alliance.Nations.Count / (112f / aiGame.NumberOfPlayers) < AISettings.CRAZY_LOWER_TRIGGER)
            {
                CommandMode = Mode.Crazy;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Uses the same latch pattern with plain counts: reaching the upper trigger marks the
        /// alliance as having been big, and falling to the lower trigger afterwards switches to
        /// Surrender.
        /// </summary>
        private bool CheckForSurrender()
        {
            if (!wasBig && DME.Alliance.Nations.Count >= AISettings.AI_SURRENDER_UPPER_TRIGGER)
            {
                wasBig = true;
            }
            else if (wasBig && DME.Alliance.Nations.Count <= AISettings.AI_SURRENDER_LOWER_TRIGGER)
            {
                CommandMode = Mode.Surrender;
                return true;
            }

            return false;
        }
        #endregion

        public void RequestDefence()
        {
            general.SetOrder(new Order(Order.OrderType.Defend, Order.OrderPrio.High));
            general.Act();
        }

        /// <summary>
        /// The order carries the threatened nation and the incoming weapon so the General can
        /// defend that nation against that weapon.
        /// </summary>
        public void RequestAutoDefence(Nation nation, Weapon weapon)
        {
            Order order = new Order(Order.OrderType.AutoDefend, Order.OrderPrio.High);
            order.nationInNeed = nation;
            order.attackingWeapon = weapon;
            general.SetOrder(order);
            general.Act();
        }

        /// <summary>
        /// Every active member nation that can reach the hitpoint fires once. Each launch target is
        /// a temporary GameObject at the hitpoint, turned toward the world origin and moved in its
        /// own frame by random x and y offsets between -10 and 5; the Menuswitcher is asked to
        /// destroy it afterwards. Player launches pass null instead of this agent. nationCount
        /// counts launches and sets the alert and the reports below.
        /// </summary>
        public void RequestFirstStrike(Vector3 hitpoint, Nation epicenter, Menuswitcher ms, bool isCounterStrike = false)
        {
            int nationCount = 0;

            foreach (Nation nat in DME.Alliance.Nations)
            {
                if (nat.CheckAttackPossibility(hitpoint) && nat.currentstate == Nation.State.active)
                {
                    GameObject go = new GameObject();
                    go.name =  "firststrikeball";
                    go.transform.position = hitpoint;
                    go.transform.LookAt(Vector3.zero);
                    go.transform.Translate(15 * UnityEngine.Random.value - 10, 15 * UnityEngine.Random.value - 10, 0);
                    nat.RequestRocketLaunch(_wrapper.IsPlayer ? null : this, go.transform.position, epicenter);
                    nationCount++;
                    menuswitcher.AskMenuswitcherToDestroy(go);
                }
            }

            if (_wrapper.IsPlayer)
            {
                DME.RecalculateRealtimeRocketArsenalOnFirstStrikePlayer(nationCount);
            }

            menuswitcher.AskMenuswitcherForDrama();


            if (nationCount > 1)//1 is self
            {
                if (menuswitcher != null && epicenter != null)
                {
                    menuswitcher.RegisterAlert(DME.Alliance.AllianceName.ToString().ToLower(), epicenter.transform.parent.gameObject.name, Menuswitcher.AlertTypes.FirstStrike);
                }
                else
                {
                    menuswitcher.RegisterAlert(DME.Alliance.AllianceName.ToString().ToLower(), string.Empty, Menuswitcher.AlertTypes.FirstStrike);
                }
            }


            // Reports go out only when a nation was targeted and something actually fired. Counter
            // strikes send no reports, which keeps strikes from setting off an endless chain of
            // replies.
            if (epicenter != null && nationCount > 0)
            {
                if (epicenter.CurrentAlliance != null && !isCounterStrike)
                {
                    epicenter.CurrentAlliance.AI.ReportFirstStrikeFrom(this);
                }
                if (!isCounterStrike)
                {
                    // Every running non-player AI outside the struck alliance gets a chance to
                    // join in.
                    foreach (AIWrapper w in AIGame.Instance.EnemyAIs)
                    {
                        if (w.SC.AssignedAllianceName != epicenter.currentAllianceName && !w.IsPlayer && w.IsRunning)
                        {
                            w.SC.ReportFirstStrikeForJoining(_assignedAllianceName, epicenter.currentAllianceName);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Aims at the nation's own position and uses the stored menuswitcher.
        /// </summary>
        public void RequestFirstStrike(Nation epicenter)
        {
            RequestFirstStrike(epicenter.transform.position, epicenter, menuswitcher);
        }

        /// <summary>
        /// Same as RequestFirstStrike(Nation), but flagged as a counter strike so no further
        /// reports are sent.
        /// </summary>
        public void RequestCounterStrike(Nation epicenter)
        {
            RequestFirstStrike(epicenter.transform.position, epicenter, menuswitcher, true);
        }

        /// <summary>
        /// Passes this agent to the builder as the requester.
        /// </summary>
        public void RequestSuperWeapon(Vector3 hitpoint, Nation epicenter, Menuswitcher menuswitcher)
        {
            superWeaponBaseBuilder.RequestSuperWeapon(hitpoint, epicenter, this);
        }




        /// <summary>
        /// Player agents ignore the report; an AI records the attacker's alliance and orders a
        /// high-priority counter strike.
        /// </summary>
        public void ReportFirstStrikeFrom(Subcommandante attackingAgent)
        {
            if (!_wrapper.IsPlayer)
            {
                firstStrikeAttackingAlliance = attackingAgent.DME.Alliance;

                general.SetOrder(new Order(Order.OrderType.CounterStrike, Order.OrderPrio.High));
                general.Act();
            }
        }

        /// <summary>
        /// If the decision map offers an enemy nation, the agent joins only when that nation
        /// belongs to the attacked alliance, focusing its counter strike there; any other
        /// suggestion leads to nothing. With no suggestion, half the time it strikes anyway,
        /// splitting the target evenly among attacker, victim and a fresh map lookup. If that
        /// lookup finds nothing, FocusOn is left unset.
        /// </summary>
        public void ReportFirstStrikeForJoining(Alliance.Name attackingAlliance, Alliance.Name attackedAlliance)
        {
            if (!_wrapper.IsPlayer)
            {
                Nation toAttack = decisionMap.GetEnemyNationToAttack(this, Alliance.Name.neutral);

                if (toAttack != null)
                {
                    if (toAttack.currentAllianceName == attackedAlliance)
                    {
                        Order strikeOrder = new Order(Order.OrderType.CounterStrike, Order.OrderPrio.High);
                        strikeOrder.FocusOn = attackedAlliance;
                        general.SetOrder(strikeOrder);
                        general.Act();
                    }
                }
                else
                {
                    if (rnd.NextDouble() < 0.5)
                    {
                        Order strikeOrder = new Order(Order.OrderType.CounterStrike, Order.OrderPrio.High);
                        double targetRoll = rnd.NextDouble();
                        if (targetRoll < 0.333333f)
                        {
                            strikeOrder.FocusOn = attackingAlliance;
                        }
                        else if (targetRoll < 0.666666f)
                        {
                            strikeOrder.FocusOn = attackedAlliance;
                        }
                        else
                        {
                            Nation victim = decisionMap.GetEnemyNationToAttack(this, Alliance.Name.neutral);
                            if (victim != null)
                            {
                                strikeOrder.FocusOn = victim.currentAllianceName;
                            }
                        }

                        general.SetOrder(strikeOrder);
                        general.Act();
                    }
                }
            }
        }

        /// <summary>
        /// A warning reaches the nation only when the tech tree enables warnings. Auto defence
        /// needs the tech, an active nation and at least one cruise missile. The player then gets
        /// the General's PlayerAutoDefend; an AI orders AutoDefend, or failing the conditions,
        /// orders a manual defence with some probability.
        /// </summary>
        public void ReportAttackWarning(Nation targetNation, Weapon weapon)
        {
            if (!tutorialisdone)
            {
                if (_wrapper.IsPlayer)
                {
                    Tutorial.Instance.ShowTutorial(new int[] {8,9}, true);
                    tutorialisdone = true;
                }
                else
                {
                    tutorialisdone = true;
                }
            }
            

            if (TechTree.AttackWarningsEnabled)
            {
                targetNation.RecieveAttackWarning(weapon);
                
            }

            if (_wrapper.IsPlayer)
            {
                if (TechTree.AutoDefenseEnabled && targetNation.currentstate == Nation.State.active &&
                    targetNation.rocketAmount[RocketController.TYPE_CRUISE] > 0)
                {
                    general.PlayerAutoDefend(targetNation, weapon);
                }
            }
            else
            {
                if (TechTree.AutoDefenseEnabled && targetNation.currentstate == Nation.State.active &&
                    targetNation.rocketAmount[RocketController.TYPE_CRUISE] > 0)
                {
                    RequestAutoDefence(targetNation, weapon);
                }
                else if (rnd.NextDouble() < AISettings.AI_AUTO_DEFENSE_MANUAL_PROBABILTY)
                {
                    RequestDefence();
                }
            }
        }

        /// <summary>
        /// Returns true only when a strike was actually ordered. A roll that passes but finds too
        /// few rockets returns false, so the caller goes on with its normal action.
        /// </summary>
        private bool DecideOnSpontaneousFirstStrike()
        {
            if (rnd.NextDouble() < AISettings.AI_STANDARD_FIRST_STRIKE_PROBABILITY)
            {
                if (DME.NumRocketsTotal >= AISettings.AI_STANDARD_FIRST_STRIKE_MIN_ROCKET_COUNT)
                {
                    general.SetOrder(new Order(Order.OrderType.FirstStrike, Order.OrderPrio.High));
                    general.Act();
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The give-up alert is shown only if at least one enemy AI still holds nations.
        /// </summary>
        private void SurrenderNow()
        {
            Wrapper.StopGame();
            bool showSplash = false;

            foreach (AIWrapper wrapper in AIGame.Instance.EnemyAIs)
            {
                if (wrapper.SC.DME.Alliance.Nations.Count > 0)
                {
                    showSplash = true;
                }
            }

            if (showSplash)
            {
                menuswitcher.RegisterGiveUpAlert(_assignedAllianceName, false);
            }

            // ToList iterates over a copy, because LooseNation removes each nation from the live
            // list, which would break a foreach over it. Nations are released before
            // CheckForGameOver, so that check sees the alliance as empty.
            foreach (Nation nat in DME.Alliance.Nations.ToList<Nation>())
            {
                DME.Alliance.LooseNation(nat);
                nat.currentstate = Nation.State.idle;
                nat.RestoreTextures();
            }

            Wrapper.emblem.gameObject.SetActiveRecursively(false);

            GameOver.Instance.CheckForGameOver();
        }



        /// <summary>
        /// Expects at least five values in the order arm, attack, expansion, research, disarm; a
        /// shorter array throws on indexing. The needs are recalculated at once so the next tick
        /// uses them.
        /// </summary>
        public void SetParameters(double[] posx)
        {
            _aiSettings.ArmNeed = (float) posx[0];
            _aiSettings.AttackNeed = (float)posx[1];
            _aiSettings.ExpansionNeed = (float)posx[2];
            _aiSettings.ResearchNeed = (float)posx[3];
            _aiSettings.DisarmNeed = (float)posx[4];
            _aiSettings.Recalculate();
        }

        public string IsAttacking { get { return _TMPisAttacking; } set { _TMPisAttacking = value; } }
        public Alliance.Name AssignedAllianceName { get { return _assignedAllianceName; } }

        public AIWrapper Wrapper { get { return _wrapper; } }
    }
}
