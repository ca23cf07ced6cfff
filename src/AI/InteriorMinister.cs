/*
 * Handles Expand orders by growing the alliance into neighbouring nations. Expand shuffles a copy
 * of the superior Subcommandante's alliance nations and finds the first active one with an idle or
 * destroyed neighbour. It then picks a random neutral idle or destroyed neighbour, asks the active
 * nation to expand there, and reports a draw. When no nation can expand, it sets the arm and
 * attack levels to 1 before failing the order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace AI
{
    public class InteriorMinister : Agent
    {

        public InteriorMinister(Agent superior)
            : base(superior)
        {
            Init();
        }

        protected override void Init()
        {
            base.Init();
            // Only Expand is accepted, and Act sends any other type to OnCurrentActFailed.
            acceptedOrders = new List<Order.OrderType>() { Order.OrderType.Expand };
        }

        public override void Act()
        {
            currentOrder = orderQueue.GetNextOrder();
            switch (currentOrder.Type)
            {
                case Order.OrderType.Expand:
                    Expand();
                    break;
                default:
                    OnCurrentActFailed();
                    break;
            }

        }

        public void Expand()
        {
            var nations =
                (superior as Subcommandante).DME.Alliance.Nations.ToList();
            nations.Shuffle();      // randomize list
            Nation nationToExpand = null;   // nation to expand from
            // The first pass accepts idle or destroyed neighbours of any alliance, while the pick
            // below also requires them to be neutral, so a nation found here can still fail at
            // that step.
            foreach (Nation n in nations)   // Look for a active nation of our alliance
            {
                if (n.currentstate == Nation.State.active)  // The nation is active
                {
                    foreach (Nation m in n.Neighbors)   // Look in neighbors 
                    {
                        if (m.currentstate == Nation.State.idle ||        // If free to expand is found, end loop
                            m.currentstate == Nation.State.destroyed)
                        {
                            nationToExpand = n;
                            break;
                        }
                    }
                }
                // The inner break leaves only the neighbour loop; this check ends the outer search
                // as well.
                if (nationToExpand != null)
                    break;
            }

            if (nationToExpand != null)
            {
                var neighbors = nationToExpand.Neighbors;
                neighbors.Shuffle();      // randomize list
                if (neighbors.Count > 0)
                {
                    // After the shuffle, FirstOrDefault returns a random qualifying neighbour, or
                    // null when none is neutral and idle or destroyed.
                    Nation neighbor = neighbors.FirstOrDefault(
                        n => n.currentAllianceName == Alliance.Name.neutral && 
                        (n.currentstate == Nation.State.idle || n.currentstate == Nation.State.destroyed)
                        );

                    if (neighbor != null)
                    {
                        nationToExpand.ExpandTo(this, neighbor);
                        decisionMap.ReportDraw(DecisionMap.DrawType.Expand, DME.Alliance.AllianceName, Alliance.Name.neutral);
                    }
                    else
                    {
                        OnCurrentActFailed();
                    }
                }
                else
                {
                    _aiSettings.AttackCurrent = 1f;
                    OnCurrentActFailed();
                }
            }
            else
            {
                // Nothing to expand anywhere, start attacking everything!
                _aiSettings.ArmCurrent = 1f;
                _aiSettings.AttackCurrent = 1f;
                OnCurrentActFailed();
            }

        }


    }
}
