/*
 * Groups the nations sharing one alliance name under a single Subcommandante, linking each member
 * to that AI's tech tree and listening to its update event. Any change to membership, and any
 * nation update, sets the dirty flag, so other code can tell it must recompute. Adding or losing a
 * nation also makes the DecisionMap recalculate. A static list of taken names lets each name back
 * only one Alliance until Clean empties it. The constructor fills membership from AIGame's nations
 * and creates a SuperWeaponManager GameObject under the AI's wrapper; Reset rebuilds membership
 * and re-initialises that manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AI
{
    public class Alliance
    {
        public class AllianceUpdatEventArgs: EventArgs
        {
            public AllianceUpdatEventArgs(){}
             
            public List<Nation> affectedNations { get; set; }
        }

        private Subcommandante _ai;

        private Name _allianceName;
        private List<Nation> _nations;
        private SuperWeaponManager _superWeaponManager;

        public event EventHandler AllianceUpdateEvent;

        /// <summary>
        /// Set on every AddNation and LooseNation call, even when membership did not change, and by
        /// each nation update event; only callers clear it, through the IsDirty setter.
        /// </summary>
        private bool _isDirty;

        #region static stuff
        public enum Name { neutral, USA, WesternEurope, NorthKorea, Russia, IndiaPakistan, SouthAfrica, China, Brasil, Australia, Israel, Iran };
        /// <summary>
        /// Static, so it is shared by all alliances and survives Reset. Before alliances are built
        /// again for a new game, Clean must run or the constructor throws for every name still
        /// listed.
        /// </summary>
        private static List<Name> used = new List<Name>();

        #endregion

        public void Reset()
        {
            // Unsubscribing before the list is replaced stops dropped nations from dirtying this
            // alliance; nations that still match get subscribed again by AddNation, so none ends
            // up with two handlers.
            foreach (Nation n in _nations)
            {
                n.NationUpdateEvent -= OnNationUpdate;
            }
            _nations = new List<Nation>();
            
            foreach (Nation n in AIGame.Instance.AllNations)
            {
                if (n.currentAllianceName == _allianceName)
                {
                    AddNation(n);
                }
            }

            // Reset reuses the existing manager object instead of creating another GameObject, and
            // only re-initialises it with the current tech tree.
            _superWeaponManager.Init(_ai.TechTree);
        }

        public Alliance(Subcommandante ai)
        {
            this._ai = ai;

            // A second Alliance for a name already taken throws here, before any state is touched.
            if (used.Contains(ai.AssignedAllianceName))
            {
                throw new Exception("Trying to initalize already assigned aliiance(" + ai.AssignedAllianceName + ")");
            }

            _allianceName = ai.AssignedAllianceName;
            used.Add(_allianceName);

            _nations = new List<Nation>();
            foreach (Nation n in AIGame.Instance.AllNations)
			{
                if (n.currentAllianceName == _allianceName)
                {
                    AddNation(n);
                }
			}

            
            // Each alliance gets its own manager object; parenting it to the wrapper's transform
            // places it in the scene hierarchy under that AI.
            GameObject tmpSuperWeaponGO = new GameObject("SuperWeaponManager");

            _superWeaponManager = tmpSuperWeaponGO.AddComponent<SuperWeaponManager>();
            _superWeaponManager.Init(_ai.TechTree);
            _superWeaponManager.transform.parent = _ai.Wrapper.transform;
        }

        public void AddNation(Nation n)
        {
            // The Contains check keeps duplicates out of the list and stops a second handler
            // subscription, but the dirty flag and DecisionMap recalculation still run for a
            // nation that is already a member.
            if (!_nations.Contains(n))
            {
                _nations.Add(n);
                n.CurrentAlliance = this;
                n.CurrentTechTree = _ai.TechTree;
                n.NationUpdateEvent += OnNationUpdate;
            }

            _isDirty = true;
            DecisionMap.Instance.Recalculate();
        }

        public void LooseNation(Nation n)
		{
			// For a nation that is not a member, only the dirty flag and the recalculation below
			// take effect.
			if (_nations.Contains(n))
			{
				n.NationUpdateEvent -= OnNationUpdate;
				// Clears the nation's links back to this alliance so it no longer uses this AI's
				// tech tree.
				n.CurrentTechTree = null;
                n.CurrentAlliance = null;
				_nations.Remove(n);
			}

            _isDirty = true;
            DecisionMap.Instance.Recalculate();
		}

        public static void Clean()
        {
            used = new List<Name>();
        }

        #region Eventhandling
        public void OnNationUpdate(object sender, EventArgs args)
        {
            IsDirty = true;
		}
        #endregion

        public Name AllianceName { get { return _allianceName; } }
        public List<Nation> Nations { get { return _nations; } }
        public bool IsDirty { get { return _isDirty; } set { _isDirty = value; } }
        public Subcommandante AI { get { return _ai; } }
        public SuperWeaponManager SuperWeaponManager { get { return _superWeaponManager; } }
    }
}
