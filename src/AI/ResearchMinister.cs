/*
 * Handles Research orders. Research picks a random active nation of the alliance. If the
 * super-weapon event has offered any weapon types and a random roll passes, it starts research of
 * one of them through the alliance's super-weapon manager and raises an alert. Otherwise the
 * nation researches a tech-tree branch, favouring missiles while their level is below 3. The event
 * handler collects researchable weapon types between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace AI
{
    public class ResearchMinister : Agent
    {
        /// <summary>
        /// Holds the weapon types offered for research by the tech-tree event, without NONE and
        /// without duplicates; it is emptied once one of them is put into research.
        /// </summary>
        List<TechTreeSuperWeapon.WeaponTypes> superWeaponAvailableToResearch;

        public ResearchMinister(Agent superior) : base(superior)
        {
            Init();
        }

        protected override void Init()
        {
            base.Init();
            acceptedOrders = new List<Order.OrderType>() { Order.OrderType.Research };
            TechTree.SuperWeaponUpdateEvent += OnSuperWeaponUpdate;
            superWeaponAvailableToResearch = new List<TechTreeSuperWeapon.WeaponTypes>();
        }

        public override void Act()
        {
            currentOrder = orderQueue.GetNextOrder();
            switch (currentOrder.Type)
            {
                case Order.OrderType.Research:
                    Research();
                    break;
                default:
                    OnCurrentActFailed();
                    break;
            }
        }

        public void Research()
        {
            // With a full tree, both research settings are zeroed before the order fails.
            if (TechTree.IsFull)
            {                
                _aiSettings.ResearchNeed = 0;
                _aiSettings.ResearchCurrent = 0;
                OnCurrentActFailed();
                return;
            }

            // Try to research in the technology trees of your existing and active nations
            var nations =
                DME.Alliance.Nations.ToList();
            nations.Shuffle();                  // Sort to let the random Nation to be the first one 
            Nation nationToResearch = null;
            foreach (Nation n in nations)       // Take the first alive nation
            {
                if (n.currentstate == Nation.State.active)
                {
                    nationToResearch = n;
                    break;
                }
            }
            if (nationToResearch != null)       // Go execute this research on a random nations research lab (can be handled by all nations)
            {
                bool availableSuperWeapon = superWeaponAvailableToResearch.Count > 0;
                if (availableSuperWeapon && rnd.NextDouble() < AISettings.AI_RESEARCH_SUPERWEAPON_PROBABILTY)  // At least one superWeapon is available from the enemy (25% chance to research)
                {
                    TechTree.SuperWeaponUpdateEvent -= OnSuperWeaponUpdate;
                    // UnityEngine.Random.Range with int arguments excludes the maximum, so the
                    // index runs from 0 to Count-1; with three entries it returns 0, 1 or 2.
                    TechTreeSuperWeapon.WeaponTypes wt = superWeaponAvailableToResearch[UnityEngine.Random.Range(0, superWeaponAvailableToResearch.Count)];
                    _dme.Alliance.SuperWeaponManager.ResearchSuperWeapon(wt);

                    Shell.Instance.Menuswitcher.RegisterAlert(
                        _dme.Alliance.AllianceName.ToString().ToLower(),
                        wt.ToString().ToLower(),
                        Menuswitcher.AlertTypes.TSARResearchRunning);
                    // Once a weapon is chosen, the other offered types are dropped along with it.
                    superWeaponAvailableToResearch.Clear();                    
                }
                else
                {
                    // Normal Tech Research
                    TechTree.Branches branch = AI.TechTree.GetBranchEnumByInt(rnd.Next(0, 4));

                    // Typically few missile research is needed
                    if (TechTree.GetLevel(AI.TechTree.Branches.MISSILE) < 3 && rnd.NextDouble() < .5f)
                    {
                        // Whatever branch the random index chose is replaced by MISSILE in about
                        // half the calls while the missile level is below 3.
                        branch = AI.TechTree.Branches.MISSILE;
                    }
                    nationToResearch.Research(this, branch);
                }
                // This is reported for both super-weapon research and normal branch research.
                decisionMap.ReportDraw(DecisionMap.DrawType.Research, DME.Alliance.AllianceName, Alliance.Name.neutral);
            }
            else
            {
                OnCurrentActFailed();
            }
        }

        private void OnSuperWeaponUpdate(object sender, SuperWeaponArgs e)
        {
            // NONE and already listed types are ignored, so repeated events for the same weapon
            // add it only once.
            if (e.WeaponState == TechTreeSuperWeapon.WeaponStates.CanResearch && 
                e.WeaponType != TechTreeSuperWeapon.WeaponTypes.NONE &&
                !superWeaponAvailableToResearch.Contains(e.WeaponType)
                )
            {
                superWeaponAvailableToResearch.Add(e.WeaponType);                
            }
        }        
    }
}
