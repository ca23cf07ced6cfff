/*
 * Keeps one shared registry that opponents use to choose whom to attack and to remember how
 * alliances have treated each other. Each opponent registers a DecisionMapEntry, and the selector
 * methods rank these entries by attacks, expansions, rockets, nations or health when
 * GetEnemyNationToAttack picks a target. Moves arrive through ReportDraw, which files hostile ones
 * as tit-for-tat records keyed by the affected alliance and logs friendly ones against every
 * alliance already recorded. Recalculate refreshes dirty entries and all tit-for-tat stacks, and
 * Reset clears per-game state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace AI
{
	/// <summary>
	/// Singleton
	/// </summary>
	public sealed class DecisionMap
	{
		/// <summary>
		/// ReportDraw decides which of these moves count as friendly, hostile or neither.
		/// </summary>
		public enum DrawType
		{
			BuildRocket, Disarm, Attack, Defend, FirstStrike, CounterStrike, Expand, Research, TSARUse, StealthUse
		}





		private List<DecisionMapEntry> map;
		private Dictionary<Alliance.Name, TitForTat> tftDict; //keys are alliance names, not AI. TFT data is shared between members of an alliance

		private static readonly DecisionMap instance = new DecisionMap();

		private DecisionMap()
		{
			Init();
		}




		

		
		


		private void Init()
		{
			map = new List<DecisionMapEntry>();
			tftDict = new Dictionary<Alliance.Name, TitForTat>();
		}

		/// <summary>
		/// A soft reset keeps the registered entries and only resets each one. A hard reset also
		/// empties the list and replaces it, so opponents must register again. Tit-for-tat records
		/// are discarded in both cases.
		/// </summary>
		public void Reset(bool isSoftReset)
		{
			foreach (DecisionMapEntry DME in map)
			{
				DME.Reset(isSoftReset);
			}
			if (!isSoftReset)
			{
				map.Clear();
			}
			tftDict = new Dictionary<Alliance.Name, TitForTat>();

			if (isSoftReset == false)
			{
				map = new List<DecisionMapEntry>();
			}
		}

		/// <summary>
		/// Whether the new entry counts as a duplicate depends on DecisionMapEntry's equality.
		/// Either way, the caller receives the entry built here.
		/// </summary>
		public DecisionMapEntry RegisterAI(Subcommandante ai)
		{
			DecisionMapEntry DME = new DecisionMapEntry(ai);

			if (!map.Contains(DME))
			{
				map.Add(DME);
			}

			return DME;
		}


		/// <summary>
		/// Only entries whose alliance is marked dirty are recomputed, but every tit-for-tat stack
		/// is recalculated on each call.
		/// </summary>
		public void Recalculate()
		{
			foreach (DecisionMapEntry DME in map)
			{
				if (DME.Alliance.IsDirty)
				{
					DME.Recalculate();
				}
			}

			foreach (KeyValuePair<Alliance.Name, TitForTat> kvp in tftDict)
			{
				kvp.Value.RecalculateStack();
			}
		}









		/// <summary>
		/// With a focus alliance other than neutral, this returns a random non-destroyed nation of
		/// the first enemy AI in that alliance. If no such AI exists, it falls back to the neutral
		/// path. Otherwise a weighted draw picks one of nine ranking rules to choose an enemy
		/// opponent, and a random non-destroyed nation of its alliance is returned. The result is null
		/// when no enemy is found or the enemy has no such nations.
		/// </summary>
		public Nation GetEnemyNationToAttack(Agent agent, Alliance.Name focusOn)
		{
			System.Random r = new System.Random();
			int rand = r.Next(0, 100);


			Subcommandante enemyAI = null;
			if (focusOn != Alliance.Name.neutral)
			{
				AIWrapper enemyAIWrapper = null;
				foreach (AIWrapper aiw in AIGame.Instance.EnemyAIs)
				{
					if (aiw.allianceName == focusOn)
					{
						enemyAIWrapper = aiw;
						break;
					}
				}

				if (enemyAIWrapper != null)
				{
					// Shuffling before taking the first survivor spreads attacks over the
					// alliance's nations.
					List<Nation> nationsToAttack = enemyAIWrapper.SC.DME.Alliance.Nations.ToList();
					nationsToAttack.Shuffle();

					if (nationsToAttack.Count > 0)
					{
						return nationsToAttack.Where(n => n.currentstate != Nation.State.destroyed).FirstOrDefault();
					}
				}
				else
				{
					return GetEnemyNationToAttack(agent, Alliance.Name.neutral);
				}
			}
			else
			{

				// There are nine weights, one per case below. Index 8 and any other value select a
				// random enemy.
				int focusChoiceIndex = Util.WeightedRandomIndex(
					AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_ATTACKING, AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_EXPANDING,
					AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_ROCKTES, AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_LEAST_ROCKTES,
					AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_NATIONS, AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_LEAST_NATIONS,
					AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_HEALTHIEST, AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_UNHEALTHIEST,
					AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_RANDOM);

				/*
				 * Choose Enemy To Attack
				 */
				switch (focusChoiceIndex)
				{
					case 0:
						enemyAI = (Subcommandante)GetMostAttackingEnemy(agent);
						break;

					case 1:
						enemyAI = (Subcommandante)GetMostExpandingEnemy(agent);
						break;

					case 2:
						enemyAI = (Subcommandante)GetMostRocketPossessingEnemy(agent);
						break;

					case 3:
						enemyAI = (Subcommandante)GetLeastRocketPossessingEnemy(agent);
						break;

					case 4:
						enemyAI = (Subcommandante)GetMostNationPossessingEnemy(agent);
						break;

					case 5:
						enemyAI = (Subcommandante)GetLeastNationPossessingEnemy(agent);
						break;

					case 6:
						enemyAI = (Subcommandante)GetHealthiestEnemy(agent);
						break;

					case 7:
						enemyAI = (Subcommandante)GetUnhealthiestEnemy(agent);
						break;

					case 8:
						enemyAI = (Subcommandante)GetRandomEnemy(agent);
						break;

					default:

						enemyAI = (Subcommandante)GetRandomEnemy(agent);
						break;
				}

			}




			if (enemyAI != null)
			{
				bool priority = true;
				// When both sides have exactly the same average health, a second roll of 50 or
				// more out of 0 to 99 cancels the attack and null is returned.
				if (agent.DME.HealthAverage == enemyAI.DME.HealthAverage && r.Next(0, 100) >= 50)
				{
					priority = false;
				}

				if (priority)
				{
					List<Nation> nationsToAttack = enemyAI.DME.Alliance.Nations.ToList();
					nationsToAttack.Shuffle();

					if (nationsToAttack.Count > 0)
					{
						return nationsToAttack.Where(n => n.currentstate != Nation.State.destroyed).FirstOrDefault();
					}
				}

				return null;
			}


			return null;
		}


		/// <summary>
		/// Sorts a copy in ascending order and takes the last entry that is not the caller. For
		/// attack counts 2, 5 and 9 with the caller at 9, it returns the one with 5. The sibling
		/// selectors follow the same pattern, taking the last entry for the highest value and the
		/// first for the lowest.
		/// </summary>
		public Agent GetMostAttackingEnemy(Agent agent)
		{
			List<DecisionMapEntry> entries = map.ToList();
			entries.Sort(delegate (DecisionMapEntry e1, DecisionMapEntry e2) { return e1.AttacksOverall.CompareTo(e2.AttacksOverall); });

			if (entries.Count > 0)
			{
				// Ties among the other entries are settled by sort order, which List.Sort does not
				// keep stable.
				DecisionMapEntry entry = entries.Where(e => e.AI != agent).LastOrDefault();
				if (entry != null)
				{
					return entry.AI;
				}
				return null;
			}
			return null;
		}

		public Agent GetMostExpandingEnemy(Agent agent)
		{
			List<DecisionMapEntry> entries = map.ToList();
			entries.Sort(delegate (DecisionMapEntry e1, DecisionMapEntry e2) { return e1.ExpansionsOverall.CompareTo(e2.ExpansionsOverall); });

			if (entries.Count > 0)
			{
				DecisionMapEntry entry = entries.Where(e => e.AI != agent).LastOrDefault();
				if (entry != null)
				{
					return entry.AI;
				}
				return null;
			}
			return null;
		}

		public Agent GetHealthiestEnemy(Agent agent)
		{
			List<DecisionMapEntry> entries = map.ToList();
			entries.Sort(delegate (DecisionMapEntry e1, DecisionMapEntry e2) { return e1.HealthAverage.CompareTo(e2.HealthAverage); });

			if (entries.Count > 0)
			{
				DecisionMapEntry entry = entries.Where(e => e.AI != agent).LastOrDefault();
				if (entry != null)
				{
					return entry.AI;
				}
				return null;
			}
			return null;
		}

		public Agent GetUnhealthiestEnemy(Agent agent)
		{
			List<DecisionMapEntry> entries = map.ToList();
			entries.Sort(delegate (DecisionMapEntry e1, DecisionMapEntry e2) { return e1.HealthAverage.CompareTo(e2.HealthAverage); });

			if (entries.Count > 0)
			{
				DecisionMapEntry entry = entries.Where(e => e.AI != agent).FirstOrDefault();
				if (entry != null)
				{
					return entry.AI;
				}
				return null;
			}
			return null;
		}

		public Agent GetMostNationPossessingEnemy(Agent agent)
		{
			List<DecisionMapEntry> entries = map.ToList();
			entries.Sort(delegate (DecisionMapEntry e1, DecisionMapEntry e2) { return e1.NumNations.CompareTo(e2.NumNations); });

			if (entries.Count > 0)
			{
				DecisionMapEntry entry = entries.Where(e => e.AI != agent).LastOrDefault();
				if (entry != null)
				{
					return entry.AI;
				}
				return null;
			}
			return null;
		}

		public Agent GetLeastNationPossessingEnemy(Agent agent)
		{
			List<DecisionMapEntry> entries = map.ToList();
			entries.Sort(delegate (DecisionMapEntry e1, DecisionMapEntry e2) { return e1.NumNations.CompareTo(e2.NumNations); });

			if (entries.Count > 0)
			{
				DecisionMapEntry entry = entries.Where(e => e.AI != agent).FirstOrDefault();
				if (entry != null)
				{
					return entry.AI;
				}
				return null;
			}
			return null;
		}

		public Agent GetMostRocketPossessingEnemy(Agent agent)
		{
			List<DecisionMapEntry> entries = map.ToList();
			entries.Sort(delegate (DecisionMapEntry e1, DecisionMapEntry e2) { return e1.NumRocketsTotal.CompareTo(e2.NumRocketsTotal); });

			if (entries.Count > 0)
			{
				DecisionMapEntry entry = entries.Where(e => e.AI != agent).LastOrDefault();
				if (entry != null)
				{
					return entry.AI;
				}
				return null;
			}
			return null;
		}

		public Agent GetLeastRocketPossessingEnemy(Agent agent)
		{
			List<DecisionMapEntry> entries = map.ToList();
			entries.Sort(delegate (DecisionMapEntry e1, DecisionMapEntry e2) { return e1.NumRocketsTotal.CompareTo(e2.NumRocketsTotal); });

			if (entries.Count > 0)
			{
				DecisionMapEntry entry = entries.Where(e => e.AI != agent).FirstOrDefault();
				if (entry != null)
				{
					return entry.AI;
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Shuffles a copy so the map's own order is untouched. Returns null if the caller is the
		/// only one registered.
		/// </summary>
		private Agent GetRandomEnemy(Agent agent)
		{
			List<DecisionMapEntry> entries = map.ToList();
			entries.Shuffle();

			DecisionMapEntry entry = entries.Where(e => e.AI != agent).FirstOrDefault();
			if (entry != null)
			{
				return entry.AI;
			}
			return null;
		}


		/// <summary>
		/// Attack, FirstStrike, TSARUse and StealthUse are hostile toward the affected alliance.
		/// BuildRocket and Expand are passed as hostile with no target, so they record nothing.
		/// Disarm and Research are friendly, and CounterStrike and Defend are not recorded.
		/// </summary>
		public void ReportDraw(DrawType type, Alliance.Name drawingAllianceName, Alliance.Name affectedAllianceName = Alliance.Name.neutral)
		{
			switch (type)
			{
				case DrawType.Attack:

					ReportUnfriendlyDraw(drawingAllianceName, affectedAllianceName);
					break;

				case DrawType.BuildRocket:

					ReportUnfriendlyDraw(drawingAllianceName, Alliance.Name.neutral);
					break;

				case DrawType.CounterStrike:


					break;

				case DrawType.Defend:


					break;

				case DrawType.Disarm:

					ReportFriendlyDraw(drawingAllianceName);
					break;

				case DrawType.Expand:

					ReportUnfriendlyDraw(drawingAllianceName, Alliance.Name.neutral);
					break;

				case DrawType.FirstStrike:

					ReportUnfriendlyDraw(drawingAllianceName, affectedAllianceName);
					break;

				case DrawType.Research:

					ReportFriendlyDraw(drawingAllianceName);
					break;

				case DrawType.TSARUse:

					ReportUnfriendlyDraw(drawingAllianceName, affectedAllianceName);
					break;

				case DrawType.StealthUse:

					ReportUnfriendlyDraw(drawingAllianceName, affectedAllianceName);
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Adds a friendly draw to every existing record except the drawer's own. It never creates
		/// records, so it has no effect until some alliance has been hit by a hostile move.
		/// </summary>
		private void ReportFriendlyDraw(Alliance.Name drawingAllianceName)
		{
			foreach (KeyValuePair<Alliance.Name, TitForTat> kvp in tftDict)
			{
				//if the affected 'enemy' is not the atttacking 'friend'
				if (kvp.Key != drawingAllianceName)
				{
					kvp.Value.AddDraw(false, drawingAllianceName);
				}
			}
		}

		/// <summary>
		/// Creates the affected alliance's record on first use, so records exist only for alliances
		/// that have been targeted. A neutral target records nothing.
		/// </summary>
		private void ReportUnfriendlyDraw(Alliance.Name drawingAllianceName, Alliance.Name affectedAllianceName = Alliance.Name.neutral)
		{
			//create a new 'enemy' Alliance instance if the affected alliance is not yet in dictionary
			if (affectedAllianceName != Alliance.Name.neutral)
			{
				if (!tftDict.ContainsKey(affectedAllianceName))
				{
					tftDict.Add(affectedAllianceName, new TitForTat());
				}
			}

			if (affectedAllianceName != Alliance.Name.neutral)
			{
				//Invoke immediate response, no need to wait for turn change
				tftDict[affectedAllianceName].AddDraw(true, drawingAllianceName);
			}
			else
			{
				//re-calculations are handled only on turn change
			}
		}


		/// <summary>
		/// Returns null for an alliance that has not been targeted since the last reset.
		/// </summary>
		public TitForTat GetTitForTatEntries(Alliance.Name allianceName)
		{
			if (tftDict.ContainsKey(allianceName))
			{
				return tftDict[allianceName];
			}
			return null;
		}







		/// <summary>
		/// Matches by reference and returns null when the opponent never registered or a hard reset
		/// removed it.
		/// </summary>
		public DecisionMapEntry GetDMEFromAI(Subcommandante ai)
		{
			return map.Find(e => e.AI == ai);
		}

		public static DecisionMap Instance
		{
			get
			{
				return instance;
			}
		}
	}
}
