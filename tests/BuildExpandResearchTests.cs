/*
 * Tests of building, disarming, expanding and researching, driven through tap, click and wait
 * commands and checked through nation fields or lines of the state text. Most tests start as the
 * USA through Start; one reaches another alliance through the selection menu and then calls Begin
 * itself. Timed steps often wait just short of a duration and then just past it, such as 9.8 s and
 * then 0.4 s, so each pair of checks pins when a build, disarm or takeover completes. Radial and
 * Line pull single lines out of the state text, and Rockets turns a nation's counts into text such
 * as "2/0/1".
 */
using AI;
using UnityEngine;
using Xunit;

// Build rockets, disarm them (true ending), expand (continent unlocks), research.
public class BuildExpandResearchTests
{
	// A game as USA whose player has seen the tutorials (their pauses would stop the clock).
	// Unless they are wanted, the opponents hold still: their moves are random and may hit the nations under test.
	static TestGame Start(int enemies = 2, bool opponentsPlay = false)
	{
		TestGame g = new TestGame();
		g.StartAsUsa(enemies);
		// Begin runs after the game has started, because it stops the AIs that the start put in
		// AIGame.Instance.EnemyAIs.
		Begin(opponentsPlay);
		return g;
	}

	static void Begin(bool opponentsPlay)
	{
		TestGame.Find<Player>("Player1Control").tutorialsaredone = true;
		if (!opponentsPlay) {
			// With opponentsPlay true the enemies keep acting, which the disarm test needs because
			// the enemies must also disarm for the true ending.
			foreach (AIWrapper ai in AIGame.Instance.EnemyAIs) {
				ai.StopGame();
			}
		}
	}

	static string Radial(TestGame g, string nation)
	{
		// The state is read 0.3 s after the tap, and only its radial menu line is kept.
		return Line(g.Run("tap " + nation, "wait 0.3", "state"), "radial menu:");
	}

	static string Line(string state, string start)
	{
		// TrimStart lets an indented line match and the first match wins. An empty result makes
		// Contains checks fail and DoesNotContain checks pass.
		foreach (string line in state.Split('\n')) {
			if (line.TrimStart().StartsWith(start)) {
				return line;
			}
		}
		return string.Empty;
	}

	static string Rockets(Nation n)
	{
		// The counts are in rocketAmount order, cruise/IRBM/ICBM, so {2, 0, 1} becomes "2/0/1".
		return string.Join("/", n.rocketAmount);
	}

	[Fact]
	public void BuildCruiseThenIrbmAndIcbmOnceResearchedUntilFull()
	{
		TestGame g = Start();
		Nation usa1 = TestGame.Nation("USA_1"), usa2 = TestGame.Nation("USA_2");
		string menu = Radial(g, "USA_1");
		Assert.Contains("PressRocket1_", menu);
		Assert.DoesNotContain("PressRocket2_", menu);
		Assert.DoesNotContain("PressRocket3_", menu);
		g.Run("click PressRocket1_");
		Assert.Equal(Nation.State.building, usa1.currentstate);
		// USA_1 starts with one cruise missile, so "1/0/0" at 9.8 s and "2/0/0" at 10.2 s put the
		// cruise build time between the two.
		g.Run("wait 9.8");
		Assert.Equal("1/0/0", Rockets(usa1));
		g.Run("wait 0.4");
		Assert.Equal("2/0/0", Rockets(usa1));

		// the missile branch: level 1 unlocks the IRBM, level 2 the ICBM
		g.Run("tap USA_1", "wait 0.3", "click PressResearch_", "click ResearchRequest0", "wait 30.2");
		// Research started on USA_1 is checked on USA_2, which shows that a level applies to the
		// whole alliance. Each level takes up to 30.2 s.
		menu = Radial(g, "USA_2");
		Assert.Contains("PressRocket2_", menu);
		Assert.DoesNotContain("PressRocket3_", menu);
		// No new tap is needed because the Radial call has left USA_2's menu open.
		g.Run("click PressResearch_", "click ResearchRequest0", "wait 30.2");
		menu = Radial(g, "USA_1");
		Assert.Contains("PressRocket2_", menu);
		Assert.Contains("PressRocket3_", menu);
		g.Run("click PressRocket3_");
		// The IRBM lands between 14.8 s and 15.2 s. The ICBM clicked about 15.5 s earlier is still
		// missing here and is present 5 s later.
		g.Run("tap USA_2", "wait 0.3", "click PressRocket2_", "wait 14.8");
		Assert.Equal("0/0/0", Rockets(usa2));
		g.Run("wait 0.4");
		Assert.Equal("0/1/0", Rockets(usa2));
		Assert.Equal("2/0/0", Rockets(usa1));
		g.Run("wait 5");
		Assert.Equal("2/0/1", Rockets(usa1));

		// full: the radial menu offers no rocket to build, only to disarm what is there
		Assert.False(usa1.CanBuildRockets);
		menu = Radial(g, "USA_1");
		Assert.DoesNotContain("PressRocket", menu);
		Assert.Contains("PressDestroy_", menu);
		g.Run("click PressDestroy_", "wait 0.3");
		// The disarm menu lists only the types USA_1 holds, cruise and ICBM, and not the IRBM it
		// lacks.
		menu = Line(g.Run("state"), "radial menu:");
		Assert.Contains("PressRocket1_", menu);
		Assert.DoesNotContain("PressRocket2_", menu);
		Assert.Contains("PressRocket3_", menu);
		g.Run("click PressRocket3_", "wait 10.2");
		Assert.Equal("2/0/0", Rockets(usa1));
	}

	[Fact]
	public void DisarmSwitchesToTrueEndingAlertsAndEndsWhenNoRocketIsLeft()
	{
		TestGame g = Start(2, true);
		Nation usa1 = TestGame.Nation("USA_1");
		// an expansion starts the standard mode; disarming then turns the game towards the true ending
		g.Run("tap USA_2", "wait 0.3", "click PressExpand_", "tap Brasil_1");
		Assert.Equal(AIGame.Mode.Standard, AIGame.Instance.GameCommandMode);
		g.Run("tap USA_1", "wait 0.3", "click PressDestroy_", "wait 0.3", "click PressRocket1_");
		Assert.Equal(Nation.State.destroying, usa1.currentstate);
		string game = Line(g.Run("state"), "game:");
		Assert.StartsWith("game: mode TowardsTrueEnding", game);
		Assert.Contains("WesternEurope(TowardsTrueEnding)", game);
		Assert.Contains("NorthKorea(TowardsTrueEnding)", game);
		g.Run("wait 9.8");
		Assert.Equal("1/0/0", Rockets(usa1));
		string state = g.Run("wait 0.4", "state");
		Assert.Equal("0/0/0", Rockets(usa1));
		Assert.Contains("alerts: \"usa reduces its arsenal\"", state);

		// the enemies, now richer in rockets than the player, disarm too: the true ending
		for (int i = 0; i < 60 && Shell.Instance.Menuswitcher.currentMenu != Menuswitcher.MainMenus.TrueEnd; i++) {
			g.Run("wait 1");
		}
		Assert.Contains("true end: true ending: no rockets left", g.Run("state"));
	}

	[Fact]
	public void ExpandToNeutralNeighbourAndConquerSouthAmericaToUnlockBrazil()
	{
		TestGame g = Start(1);
		Nation usa2 = TestGame.Nation("USA_2"), brasil1 = TestGame.Nation("Brasil_1");
		Assert.Contains("PressExpand_", Radial(g, "USA_2"));
		g.Run("click PressExpand_", "tap Brasil_1");
		Assert.Equal(Nation.State.aquiring, usa2.currentstate);
		Assert.Equal(Nation.State.getaquired, brasil1.currentstate);
		g.Run("wait 19.8");
		Assert.Equal(Alliance.Name.neutral, brasil1.currentAllianceName);
		g.Run("wait 0.4");
		Assert.Equal(Alliance.Name.USA, brasil1.currentAllianceName);
		Assert.Equal("0/0/0", Rockets(brasil1));
		// The conquered nation arrives empty but can hold three rockets.
		Assert.Equal(3, brasil1.MaxRocketCapacity);
		Assert.Equal(Nation.State.active, usa2.currentstate);

		// the rest of South America, one neighbour after the other; the last one unlocks Brazil
		g.Run("tap Brasil_1", "wait 0.3", "click PressExpand_", "tap Brasil_2", "wait 20.2");
		Assert.DoesNotContain("unlock notice", g.Run("state"));
		Assert.False(UnlockManager.Instance.conqueredSouthAmerica);
		g.Run("tap Brasil_2", "wait 0.3", "click PressExpand_", "tap Argentina", "wait 20.2");
		Assert.Contains("unlock notice \"new alliance unlocked: brazil\"", g.Run("state"));

		// A new game on the same save folder sees the unlock, so the unlock has been saved and not
		// just kept in memory.
		new TestGame(g.SaveDir);
		Assert.True(UnlockManager.Instance.isAllianceUnlocked(Alliance.Name.Brasil));
	}

	[Theory]
	[InlineData(Alliance.Name.WesternEurope, "WesternEurope_2", "Nigeria", "south africa")]
	public void ConqueringTheLastNationOfItsContinentUnlocksTheAlliance(Alliance.Name player, string from, string last, string label)
	{
		TestGame g = new TestGame();
		g.Run("click Do_ToMenu1");
		// The selection menu is swiped left, 1.5 s per step, until it shows the wanted alliance.
		while (Shell.Instance.Menuswitcher.selectedAlliance != player) {
			g.Run("swipe left", "wait 1.5");
		}
		g.Run("click Do_StartGame1", "wait 1.5");
		Begin(false);
		Alliance alliance = TestGame.Find<Player>("Player1Control").AssignedAI.DME.Alliance;
		// Every sibling of the last nation under its parent is handed to the player's alliance, so
		// taking the last one completes its continent.
		foreach (Nation n in TestGame.Nation(last).transform.parent.GetComponentsInChildren<Nation>()) {
			if (n.name != last) {
				alliance.AddNation(n);
			}
		}
		g.Run("tap " + from, "wait 0.3", "click PressExpand_", "tap " + last, "wait 20.2");
		Assert.Equal(player, TestGame.Nation(last).currentAllianceName);
		Assert.Contains("unlock notice \"new alliance unlocked: " + label + "\"", g.Run("state"));
	}

	[Fact]
	public void ExpandToDestroyedNeighbourTakesThreeTimesAsLongAndGivesHalfStrength()
	{
		TestGame g = Start(1);
		Nation brasil = TestGame.Nation("Brasil_1");
		// Eight hits bring Brasil_1 from health 8 to 0 and leave it destroyed.
		for (int i = 0; i < 8; i++) {
			brasil.RecieveDamage();
		}
		Assert.Equal(Nation.State.destroyed, brasil.currentstate);
		g.Run("tap USA_2", "wait 0.3", "click PressExpand_", "tap Brasil_1");
		Assert.Equal(Nation.State.getaquired, brasil.currentstate);
		// Taking a destroyed nation needs 60 s, three times the 20 s of a normal takeover. The
		// nation then comes with health 4 and room for 2 rockets.
		g.Run("wait 59.8");
		Assert.Equal(Alliance.Name.neutral, brasil.currentAllianceName);
		g.Run("wait 0.4");
		Assert.Equal(Alliance.Name.USA, brasil.currentAllianceName);
		Assert.Equal(Nation.State.active, brasil.currentstate);
		Assert.Equal(4, brasil.health);
		Assert.Equal(2, brasil.MaxRocketCapacity);
	}

	[Fact]
	public void EachBranchGivesItsEffectAndAFullBranchIsNotResearchedFurther()
	{
		TestGame g = Start(1);
		TechTree tree = TestGame.Find<Player>("Player1Control").AssignedAI.TechTree;
		Nation usa1 = TestGame.Nation("USA_1");
		// nation, recon and efficiency on three nations at once (USA_2 takes over Brasil_1 first)
		g.Run("tap USA_2", "wait 0.3", "click PressExpand_", "tap Brasil_1", "wait 20.2");
		g.Run("tap USA_1", "wait 0.3", "click PressResearch_", "click ResearchRequest1");
		g.Run("tap USA_2", "wait 0.3", "click PressResearch_", "click ResearchRequest2");
		g.Run("tap Brasil_1", "wait 0.3", "click PressResearch_", "click ResearchRequest3", "wait 30.2");
		Assert.Equal(1, tree.GetLevel(TechTree.Branches.NATION));
		Assert.Equal(1, tree.GetLevel(TechTree.Branches.RECON));
		Assert.Equal(1, tree.GetLevel(TechTree.Branches.EFFICIENCY));
		Assert.Equal(0, tree.GetLevel(TechTree.Branches.MISSILE));
		// A NATION level raises USA_1's capacity to 4, and a RECON level turns attack warnings on.
		Assert.Equal(4, usa1.MaxRocketCapacity);
		Assert.True(tree.AttackWarningsEnabled);
		// fast assembly: a cruise missile in 7 s
		g.Run("tap USA_1", "wait 0.3", "click PressRocket1_", "wait 7.2");
		Assert.Equal("2/0/0", Rockets(usa1));

		// the research menu leaves a full branch as it is
		for (int i = 0; i < 4; i++) {
			tree.UpdateResearch(TechTree.Branches.RECON);
		}
		g.Run("tap USA_2", "wait 0.3", "click PressResearch_", "click ResearchRequest2", "wait 0.1");
		Assert.Equal(Nation.State.active, TestGame.Nation("USA_2").currentstate);
		Assert.Equal(5, tree.GetLevel(TechTree.Branches.RECON));
	}
}
