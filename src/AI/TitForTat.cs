/*
 * The tit-for-tat record of one attacked alliance (DecisionMap keeps one per alliance that has
 * been targeted). It logs the draws (moves) of the other alliances as they concern this one:
 * hostile ones (attacks on it) and friendly ones (disarming, research). A hostile draw that meets
 * the record's trigger adds one retaliation to that alliance's stack. The trigger is picked at
 * random per record from the AISettings TIT_FOR_TAT_TRIGGER_N* rules, read as "at least N_w
 * hostile draws among the alliance's last w draws" for w = 1, 3, 20, 100. Each turn
 * (RecalculateStack) one retaliation per alliance counts as served; once its stack is empty the
 * alliance is on parole for TIT_FOR_TAT_PAROLE_DRAWS draws (no new retaliation), and after
 * TIT_FOR_TAT_PAROLE_CLEAN_DRAWS draws in a row without hostility it gets amnesty (forgotten).
 */
using System;
using System.Collections.Generic;

namespace AI
{
	public class TitForTat
	{
		private class Record
		{
			public List<bool> draws = new List<bool>();   // oldest first, true = hostile
			public int hostileDraws;
			public int stack;
			public int paroleDraws;
			public int cleanDraws;
		}

		// (window w, hostile draws needed among the last w draws)
		private static readonly int[,] TRIGGERS = new int[,] {
			{ 1, AISettings.TIT_FOR_TAT_TRIGGER_N1 },
			{ 3, AISettings.TIT_FOR_TAT_TRIGGER_N3 },
			{ 20, AISettings.TIT_FOR_TAT_TRIGGER_N20 },
			{ 100, AISettings.TIT_FOR_TAT_TRIGGER_N100 }
		};
		private const int HISTORY_LENGTH = 100;

		private static readonly System.Random rnd = new System.Random();

		private Dictionary<Alliance.Name, Record> _records;
		private int _triggerWindow;
		private int _triggerCount;

		public TitForTat()
		{
			_records = new Dictionary<Alliance.Name, Record>();
			int trigger = rnd.Next(0, TRIGGERS.GetLength(0));
			_triggerWindow = TRIGGERS[trigger, 0];
			_triggerCount = TRIGGERS[trigger, 1];
		}

		/// <summary>
		/// Logs a draw of drawingAllianceName: true = hostile towards this record's alliance.
		/// </summary>
		public void AddDraw(bool isUnfriendly, Alliance.Name drawingAllianceName)
		{
			Record record;
			if (!_records.TryGetValue(drawingAllianceName, out record))
			{
				record = new Record();
				_records.Add(drawingAllianceName, record);
			}

			record.draws.Add(isUnfriendly);
			if (record.draws.Count > HISTORY_LENGTH)
			{
				record.draws.RemoveAt(0);
			}

			bool onParole = record.paroleDraws > 0;
			if (onParole)
			{
				record.paroleDraws--;
			}

			if (isUnfriendly)
			{
				record.hostileDraws++;
				record.cleanDraws = 0;
				if (!onParole && HostileAmongLast(record, _triggerWindow) >= _triggerCount)
				{
					record.stack++;
				}
			}
			else
			{
				record.cleanDraws++;
			}
		}

		/// <summary>
		/// Turn change: serves one retaliation per alliance, starts parole when its stack is empty
		/// and grants amnesty after enough clean draws.
		/// </summary>
		public void RecalculateStack()
		{
			foreach (Record record in _records.Values)
			{
				if (record.cleanDraws >= AISettings.TIT_FOR_TAT_PAROLE_CLEAN_DRAWS)
				{
					record.draws.Clear();
					record.hostileDraws = 0;
					record.stack = 0;
					record.paroleDraws = 0;
					record.cleanDraws = 0;
				}
				else if (record.stack > 0)
				{
					record.stack--;
					if (record.stack == 0)
					{
						record.paroleDraws = AISettings.TIT_FOR_TAT_PAROLE_DRAWS;
					}
				}
			}
		}

		/// <summary>
		/// Retaliations still owed, over all alliances.
		/// </summary>
		public int CummulatedStack
		{
			get
			{
				int sum = 0;
				foreach (Record record in _records.Values)
				{
					sum += record.stack;
				}
				return sum;
			}
		}

		/// <summary>
		/// The alliance owed most retaliation (ties: most hostile draws); neutral if none was hostile.
		/// </summary>
		public Alliance.Name GetMostEvilAllianceName()
		{
			Alliance.Name evil = Alliance.Name.neutral;
			Record evilRecord = null;
			foreach (KeyValuePair<Alliance.Name, Record> kvp in _records)
			{
				Record r = kvp.Value;
				if (r.hostileDraws == 0)
				{
					continue;
				}
				if (evilRecord == null || r.stack > evilRecord.stack ||
					(r.stack == evilRecord.stack && r.hostileDraws > evilRecord.hostileDraws))
				{
					evil = kvp.Key;
					evilRecord = r;
				}
			}
			return evil;
		}

		/// <summary>
		/// A random alliance that was hostile; neutral if none was.
		/// </summary>
		public Alliance.Name GetRandomAllianceName()
		{
			List<Alliance.Name> hostile = new List<Alliance.Name>();
			foreach (KeyValuePair<Alliance.Name, Record> kvp in _records)
			{
				if (kvp.Value.hostileDraws > 0)
				{
					hostile.Add(kvp.Key);
				}
			}
			if (hostile.Count == 0)
			{
				return Alliance.Name.neutral;
			}
			return hostile[rnd.Next(0, hostile.Count)];
		}

		private static int HostileAmongLast(Record record, int window)
		{
			int hostile = 0;
			for (int i = record.draws.Count - 1; i >= 0 && i >= record.draws.Count - window; i--)
			{
				if (record.draws[i])
				{
					hostile++;
				}
			}
			return hostile;
		}
	}
}
