/*
 * Tracks missiles in flight and keeps a history of every launch, including whether it reached its
 * target position. A launch adds an entry to both lists. An explosion or removal drops it from the
 * in-flight list only, while DeletRocketFromMap drops it from both. GetNearestRocket ranks the
 * in-flight missiles aimed at one alliance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AI
{
	/// <summary>
	/// Singleton
	/// </summary>
	public sealed class RocketMap
	{

		private List<RocketMapEntry> _map;
		private List<RocketMapEntry> _history;


		private static readonly RocketMap instance = new RocketMap();
		private RocketMap()
		{
			Init();
		}







		private void Init()
		{
			_map = new List<RocketMapEntry>();
			_history = new List<RocketMapEntry>();
		}

		/// <summary>
		/// Resets every rocket, interceptor and stealth bomber in the scene before emptying both
		/// lists. It requires an object named Introrocketlauncher carrying IntroRocketLauncher.
		/// </summary>
		public void Reset()
		{
			GameObject.Find("Introrocketlauncher").GetComponent<IntroRocketLauncher>().DestroyMyRockets();

			var rockets = Object.FindObjectsOfType(typeof(Rocket)) as Rocket[];
			var rocketIntercepts = Object.FindObjectsOfType(typeof(Rocket_Intercept)) as Rocket_Intercept[];
			var stealthBombers = Object.FindObjectsOfType(typeof(StealthBomber)) as StealthBomber[];

			foreach (var rocket in rockets)
			{
				rocket.Reset();
			}

			foreach (var rocketIntercept in rocketIntercepts)
			{
				rocketIntercept.Reset();
			}

			foreach (var stealthBomber in stealthBombers)
			{
				stealthBomber.Reset();
			}

			Clean();
		}

		/// <summary>
		/// Cleans the map without using any callbacks.
		/// </summary>
		public void Clean()
		{
			// Both lists are replaced, so a list obtained earlier from Map or History stays empty
			// and is no longer updated.
			_map.Clear();
			_map = null;

			_history.Clear();

			Init();
		}

		public void ReportRocketLaunch(Rocket rocket, Nation attackingNation, Nation attackedNation, Vector3 targetPosition)
		{
			RocketMapEntry entry = new RocketMapEntry(rocket, attackingNation, attackedNation, targetPosition);

			_map.Add(entry);
			_history.Add(entry);
		}

		/// <summary>
		/// The in-flight entry is removed whatever the outcome. Only the first history entry for
		/// the rocket is marked as having reached its target.
		/// </summary>
		public void ReportRocketExplosion(Rocket rocket, bool reachedTargetPosition)
		{
			RemoveRocket(rocket);

			if (reachedTargetPosition)
			{
				foreach (RocketMapEntry entry in _history)
				{
					if (entry.Rocket == rocket)
					{
						entry.ReachedTargetPosition = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Removes only the first matching entry; an unknown rocket is ignored.
		/// </summary>
		public void RemoveRocket(Rocket rocket)
		{
			RocketMapEntry entry = null;
			foreach (RocketMapEntry e in _map)
			{
				if (e.Rocket == rocket)
				{
					entry = e;
					break;
				}
			}
			if (entry != null)
			{
				_map.Remove(entry);
			}
		}

		public void DeletRocketFromMap(Rocket rocket)
		{
			RemoveRocket(rocket);

			RocketMapEntry historyEntry = null;
			foreach (RocketMapEntry e in _history)
			{
				if (e.Rocket == rocket)
				{
					historyEntry = e;
					break;
				}
			}
			if (historyEntry != null)
			{
				_history.Remove(historyEntry);
			}
		}




		/// <summary>
		/// Sorts the matches by LerpPos in descending order and returns the first. Of two rockets
		/// at 0.3 and 0.8, the one at 0.8 is returned. Returns null when no rocket targets the
		/// alliance.
		/// </summary>
		public RocketMapEntry GetNearestRocket(Alliance alliance)
		{
			List<RocketMapEntry> entries = _map.FindAll(e => e.AttackedAlliance == alliance);
			if (entries.Count > 0)
			{
				entries.Sort(CompareRocketLerp);
				return entries.First();
			}
			return null;
		}

		private static int CompareRocketLerp(RocketMapEntry x, RocketMapEntry y)
		{
			if (x.Rocket.LerpPos > y.Rocket.LerpPos) //x is closer to its target, than y
			{
				return -1;
			}
			else if (x.Rocket.LerpPos < y.Rocket.LerpPos) //x is further to its target, than y
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}






		public static RocketMap Instance
		{
			get
			{
				return instance;
			}
		}

		public List<RocketMapEntry> Map
		{
			get { return _map; }
		}

		public List<RocketMapEntry> History
		{
			get { return _history; }
		}
	}
}
