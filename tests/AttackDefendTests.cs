using System.Globalization;
using System.Linq;
using System.Reflection;
using AI;
using UnityEngine;
using Xunit;

// Attack, intercepting incoming rockets, first strike.
public class AttackDefendTests
{
	// The selection menu turns the globe to the USA within a second; then Western Europe is in sight.
	static TestGame StartFacingUsa(int[] usaTechTreeStart = null)
	{
		TestGame g = new TestGame();
		if (usaTechTreeStart != null) {
			TestGame.Find<AIWrapper>("AI_USA").techTreeStart = usaTechTreeStart;
		}
		g.Run("click Do_ToMenu1", "wait 1", "click Do_StartGame2", "wait 1.5");
		TestGame.Find<Player>("Player1Control").tutorialsaredone = true;
		return g;
	}

	// An enemy that does nothing of its own (its AI still answers what happens to it).
	static void Idle(string alliance)
	{
		TestGame.Find<AIWrapper>("AI_" + alliance).enabled = false;
	}

	static int BurnMarkPixels()
	{
		return TestGame.Find<WriteTextureColor>("CoordinatesGlobe").tex.GetPixels().Count(c => c.a > 0.5f);
	}

	[Fact]
	public void AttackOnEnemyInRangeDestroysItsNationAndCityAndMarksTheGlobe()
	{
		TestGame g = StartFacingUsa();
		Nation usa1 = TestGame.Nation("USA_1");
		usa1.BuildRocket(null, 2);
		g.Run("wait 21");
		Assert.Equal(0, BurnMarkPixels());
		// no interceptor: the enemy's one-in-ten defence roll is unseeded
		TestGame.Nation("WesternEurope_1").rocketAmount[0] = 0;

		g.Run("tap USA_1", "wait 0.3", "click PressAttack_", "wait 0.5", "tap WesternEurope_1");
		// a collider of another layer just above the globe (an atmosphere) is no globe to mark
		new GameObject("Atmosphere").AddComponent<SphereCollider>().radius = 50.5f;
		string flying = g.Run("state");
		Assert.Contains("rockets in flight: 1 - ICBM of USA", flying);
		Assert.Matches(@"USA_1 +USA +cooldown +health 8 +rockets 1/0/0", flying);

		string after = g.Run("wait 8", "state");
		Assert.Contains("rockets in flight: 0", after);
		Assert.Matches(@"WesternEurope_1 +neutral +destroyed +health 0", after);
		Assert.Matches(@"WesternEurope_2 +WesternEurope +\w+ +health 8", after);
		Assert.Contains("\"paris destroyed, population 11 lost\"", after);
		citymanager cities = TestGame.Find<citymanager>("Cities");
		Assert.Equal(cities.totalpopulation - 11, cities.restpopulation);
		Assert.True(BurnMarkPixels() > 0);
		Assert.Empty(RocketMap.Instance.Map);
		Assert.True(RocketMap.Instance.History.Single().ReachedTargetPosition);
	}

	// The rocket type follows the distance (cruise > 10, IRBM > 35, ICBM > 52, upgraded ICBM > 76);
	// a target too close or out of reach of the rockets at hand is refused, as the finger shows.
	[Theory]
	[InlineData("USA_1", 1, 1, 1, -1)]           // 8.7 away
	[InlineData("Canada", 1, 1, 1, 0)]           // 20.7
	[InlineData("Brasil_1", 1, 1, 1, 1)]         // 45.2
	[InlineData("Brasil_1", 1, 0, 0, -1)]
	[InlineData("Brasil_1", 1, 0, 1, 2)]
	[InlineData("WesternEurope_1", 1, 1, 1, 2)]  // 54.6
	[InlineData("NorthKorea_1", 1, 1, 1, -1)]    // 76.6, no ICBM upgrade
	public void RocketTypeFollowsDistanceAndOutOfRangeIsRefused(string target, int cruise, int irbm, int icbm, int firedType)
	{
		StartFacingUsa();
		Nation usa2 = TestGame.Nation("USA_2");
		usa2.rocketAmount = new int[] { cruise, irbm, icbm };
		Vector3 at = TestGame.Nation(target).transform.position;

		Assert.Equal(firedType >= 0, usa2.CheckAttackPossibility(at));
		Assert.Equal(firedType >= 0, usa2.RequestRocketLaunch(null, at, TestGame.Nation(target)));
		int[] expected = { cruise, irbm, icbm };
		if (firedType >= 0) {
			expected[firedType]--;
		}
		Assert.Equal(expected, usa2.rocketAmount);
		Assert.Equal(firedType >= 0 ? Nation.State.cooldown : Nation.State.active, usa2.currentstate);
		Assert.Equal(firedType >= 0 ? 1 : 0, RocketMap.Instance.Map.Count);
	}

	// Western Europe fires an ICBM at USA_1; the test returns once the impact warning is up and
	// closed again, as a player reacts to it.
	static Rocket IncomingAtUsa1(TestGame g)
	{
		Nation we1 = TestGame.Nation("WesternEurope_1");
		we1.BuildRocket(null, 2);
		g.Run("wait 21");
		we1.RequestRocketLaunch(null, TestGame.Nation("USA_1").transform.position, TestGame.Nation("USA_1"));
		Rocket rocket = Object.FindObjectsOfType(typeof(Rocket)).Cast<Rocket>().Single();
		for (int i = 0; i < 100 && !g.Run("state").Contains("tutorial: \"tutorial 8\""); i++) {
			g.Run("wait 0.1");
		}
		Assert.Contains("tutorial 9", g.Run("click TutorialNext_", "state"));
		g.Run("click TutorialNext_");
		return rocket;
	}

	[Theory]
	[InlineData("defend")]
	[InlineData("tap target")]
	[InlineData("auto-defence")]
	public void IncomingRocketIsInterceptedAndLeavesTheRocketMap(string how)
	{
		TestGame g = StartFacingUsa(how == "auto-defence" ? new int[] { 0, 5, 0, 0 } : null);
		Nation usa1 = TestGame.Nation("USA_1");
		int health = usa1.health;
		Rocket rocket = IncomingAtUsa1(g);
		// automatic defence has answered the warning already
		Assert.Equal(how == "auto-defence" ? 0 : 1, RocketMap.Instance.Map.Count);

		if (how == "defend") {
			Assert.Contains("PressDefend_", g.Run("tap USA_1", "wait 0.3", "state"));
			g.Run("click PressDefend_");
		}
		else if (how == "tap target") {
			g.Run("tap USA_1", "wait 0.3", "click PressAttack_", "wait 0.1");
			Vector3 p = Camera.main.WorldToScreenPoint(rocket.InterceptTargetGO.transform.position);
			g.Run(string.Format(CultureInfo.InvariantCulture, "tapxy {0} {1}", p.x, p.y));
		}
		Assert.True(rocket.IsFlaggedForInterception);
		Assert.Contains("Interceptor", g.Run("state"));

		string after = g.Run("wait 3", "state");
		Assert.True(rocket == null);
		Assert.Contains("rockets in flight: 0", after);
		Assert.Matches(@"USA_1 +USA +\w+ +health " + health + @" +rockets 0/0/0", after);
		Assert.Empty(RocketMap.Instance.Map);
		Assert.False(RocketMap.Instance.History.Single().ReachedTargetPosition);
	}

	[Fact]
	public void EnemyWithAutomaticDefenseInterceptsThePlayersRocket()
	{
		TestGame g = new TestGame();
		TestGame.Find<AIWrapper>("AI_WesternEurope").techTreeStart = new int[] { 0, 5, 0, 0 };
		g.Run("click Do_ToMenu1", "wait 1", "click Do_StartGame2");
		Idle("WesternEurope");
		g.Run("wait 1.5");
		TestGame.Find<Player>("Player1Control").tutorialsaredone = true;
		TestGame.Nation("USA_1").BuildRocket(null, 2);
		g.Run("wait 21", "tap USA_1", "wait 0.3", "click PressAttack_", "wait 0.5", "tap WesternEurope_1");
		Assert.Single(RocketMap.Instance.Map);

		string after = g.Run("wait 8", "state");
		Assert.Matches(@"WesternEurope_1 +WesternEurope +\w+ +health 12 +rockets 0/0/0", after);
		Assert.Empty(RocketMap.Instance.Map);
		Assert.False(RocketMap.Instance.History.Single().ReachedTargetPosition);
	}

	// The AI's dice always show 0: every "maybe" it rolls is a yes.
	class DiceShowingZero : System.Random
	{
		protected override double Sample() { return 0.0; }
	}

	[Fact]
	public void FirstStrikeFromHudButtonAtNineRocketsLaunchesEveryNationInRangeAndTheEnemyStrikesBack()
	{
		// missile silos and hardened silos: room for 5 rockets in each nation
		TestGame g = StartFacingUsa(new int[] { 0, 4, 0, 0 });
		Idle("WesternEurope");
		// North Korea's unseeded choices (joining the strike) would reorder the shared dice
		TestGame.Find<AIWrapper>("AI_NorthKorea").StopGame();
		Subcommandante westernEurope = TestGame.Find<AIWrapper>("AI_WesternEurope").SC;
		object general = typeof(Subcommandante).GetField("general", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(westernEurope);
		typeof(Agent).GetField("rnd", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(general, new DiceShowingZero());
		Nation usa1 = TestGame.Nation("USA_1"), usa2 = TestGame.Nation("USA_2");
		TestGame.Nation("WesternEurope_1").BuildRocket(null, 2);
		for (int i = 0; i < 4; i++) {
			usa2.BuildRocket(null, 2);
		}
		for (int i = 0; i < 3; i++) {
			usa1.BuildRocket(null, 2);
		}
		Assert.Contains("Do_NewFirstStrike_ \"low arsenal\" off", g.Run("wait 26", "state"));  // 8 rockets

		usa1.BuildRocket(null, 2);
		string ready = g.Run("wait 26", "state");
		Assert.Contains("rockets 9", ready);
		Assert.Contains("Do_NewFirstStrike_ \"ready\",", ready);

		g.Run("click Do_NewFirstStrike_", "tap WesternEurope_1");
		string fired = g.Run("state");
		Assert.Contains("rockets in flight: 2 - ICBM of USA at 0%, ICBM of USA at 0%", fired);
		Assert.Matches(@"USA_1 +USA +cooldown +health 12 +rockets 1/0/3", fired);
		Assert.Matches(@"USA_2 +USA +cooldown +health 12 +rockets 0/0/3", fired);
		Assert.Contains("alerts: \"first strike by usa on eu!\"", fired);
		Assert.Contains("Do_NewFirstStrike_ \"low arsenal\" off", fired);
		Assert.Contains("game: mode Standard", fired);

		Assert.Contains("ICBM of WesternEurope", g.Run("wait 2.5", "state"));
	}
}
