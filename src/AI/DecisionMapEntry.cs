/*
 * One opponent's line in the DecisionMap: its Subcommandante, the Alliance it leads (created here)
 * and statistics gathered from the alliance's nations - nations, rockets per type and in total,
 * health, attacks and expansions. The figures are cached: Recalculate gathers them again and
 * clears the alliance's dirty flag (the DecisionMap calls it for dirty alliances). Whenever the
 * rocket total changes, MinRocketsForFSUpdateEvent tells the first-strike HUD button.
 */
using System;
using System.Collections.Generic;

namespace AI
{
	public class DecisionMapEntry
	{
		private Subcommandante _ai;
		private Alliance _alliance;

		private int _numNations;
		private int[] _numRocketsOfType = new int[3];
		private int _numRocketsTotal;
		private float _healthTotal;
		private float _healthAverage;
		private int _attacksOverall;
		private int _expansionsOverall;
		private float _agressionFactor;

		public event EventHandler<MinRocketsForFSArgs> MinRocketsForFSUpdateEvent;

		/// <summary>
		/// Creates the AI's alliance, which takes over the nations carrying its name. The alliance
		/// stays dirty: the game initialises its nations (health) afterwards, so the first
		/// recalculation gathers them again.
		/// </summary>
		public DecisionMapEntry(Subcommandante ai)
		{
			_ai = ai;
			_alliance = new Alliance(ai);
			Gather();
		}

		/// <summary>
		/// Gathers the statistics again and clears the alliance's dirty flag.
		/// </summary>
		public void Recalculate()
		{
			int oldTotal = _numRocketsTotal;
			_alliance.IsDirty = false;
			Gather();
			if (_numRocketsTotal != oldTotal)
			{
				RaiseMinRocketsForFSUpdate();
			}
		}

		/// <summary>
		/// The player's first strike just fired from nationCount nations: the arsenal is counted
		/// again at once and announced, so the first-strike button shows the new state.
		/// </summary>
		public void RecalculateRealtimeRocketArsenalOnFirstStrikePlayer(int nationCount)
		{
			Gather();
			RaiseMinRocketsForFSUpdate();
		}

		/// <summary>
		/// Soft reset (restart): the alliance takes its start nations again and the figures are
		/// gathered anew. Hard reset: the figures are cleared; the entry is dropped afterwards.
		/// </summary>
		public void Reset(bool isSoftReset)
		{
			int oldTotal = _numRocketsTotal;
			Clear();
			if (isSoftReset)
			{
				_alliance.Reset();
				Gather();
				_alliance.IsDirty = true;   // the game initialises the nations afterwards
			}
			if (_numRocketsTotal != oldTotal)
			{
				RaiseMinRocketsForFSUpdate();
			}
		}

		private void Clear()
		{
			_numNations = 0;
			_numRocketsOfType = new int[3];
			_numRocketsTotal = 0;
			_healthTotal = 0f;
			_healthAverage = 0f;
			_attacksOverall = 0;
			_expansionsOverall = 0;
			_agressionFactor = 0f;
		}

		private void Gather()
		{
			Clear();
			List<Nation> nations = _alliance.Nations;

			foreach (Nation n in nations)
			{
				for (int type = 0; type < _numRocketsOfType.Length && type < n.rocketAmount.Length; type++)
				{
					_numRocketsOfType[type] += n.rocketAmount[type];
				}
				_healthTotal += n.health;
				_attacksOverall += n.NumAttacksOverall;
				_expansionsOverall += n.NumExpansionsOverall;
			}

			_numNations = nations.Count;
			foreach (int count in _numRocketsOfType)
			{
				_numRocketsTotal += count;
			}
			_healthAverage = _numNations > 0 ? _healthTotal / _numNations : 0f;
			// share of attacks among the alliance's aggressive moves (attacks and expansions)
			int moves = _attacksOverall + _expansionsOverall;
			_agressionFactor = moves > 0 ? (float)_attacksOverall / moves : 0f;
		}

		private void RaiseMinRocketsForFSUpdate()
		{
			EventHandler<MinRocketsForFSArgs> handler = MinRocketsForFSUpdateEvent;
			if (handler != null)
			{
				handler(this, new MinRocketsForFSArgs(_numRocketsTotal));
			}
		}

		public Subcommandante AI { get { return _ai; } }
		public Alliance Alliance { get { return _alliance; } }
		public int NumNations { get { return _numNations; } }
		/// <summary>Rockets per type, indexed RocketController.TYPE_CRUISE/IRBM/ICBM.</summary>
		public int[] NumRocketsOfType { get { return _numRocketsOfType; } }
		public int NumRocketsTotal { get { return _numRocketsTotal; } }
		public float HealthTotal { get { return _healthTotal; } }
		public float HealthAverage { get { return _healthAverage; } }
		public int AttacksOverall { get { return _attacksOverall; } }
		public int ExpansionsOverall { get { return _expansionsOverall; } }
		public float AgressionFactor { get { return _agressionFactor; } }
	}
}
