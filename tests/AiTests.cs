using System.Collections.Generic;
using System.Linq;
using AI;
using UnityEngine;
using Xunit;

// The CPU enemies act in each mode of their Subcommandante, choose targets through the
// decision map, defend through the rocket map and give up when beaten. The AIs draw with an
// unseeded System.Random: each case sets up what makes its outcome certain.
public class AiTests
{
	/// <summary>The tutorial pages turned since the game's start, as "page@player seconds".</summary>
	public static List<string> Pages = new List<string>();

	/// <summary>Plays on frame by frame, turning tutorial pages at once; returns those pages.</summary>
	public static List<string> Play(TestGame g, float seconds, System.Func<bool> until = null)
	{
		List<string> pages = new List<string>();
		Player player = TestGame.Find<Player>("Player1Control");
		for (float end = Time.time + seconds; Time.time < end && (until == null || !until());) {
			g.Run("wait 0.03");
			while (Tutorial.Instance.overlay.activeSelf) {
				pages.Add(Tutorial.Instance.pageText.text.Replace("tutorial ", "") + "@" + (int)player.totaltime);
				g.Run("click TutorialNext_");
			}
		}
		Pages.AddRange(pages);
		return pages;
	}

	/// <summary>
	/// A game as the USA against that many CPU enemies, the given one among them. The enemies are
	/// drawn at random: the start is repeated (setup runs before each) until the draw holds it.
	/// </summary>
	public static TestGame StartAgainst(Alliance.Name enemy, int enemies, string saveDir = null, System.Action setup = null)
	{
		for (int seed = 1; seed <= 50; seed++) {
			TestGame g = new TestGame(saveDir);
			UnityEngine.Random.seed = seed;
			g.Run("click Do_ToMenu1");
			if (setup != null) {
				setup();
			}
			g.Run("click Do_StartGame" + enemies);
			if (AIGame.Instance.EnemyAIs.Any(w => w.allianceName == enemy)) {
				Pages.Clear();
				return g;
			}
		}
		throw new System.InvalidOperationException("no draw of enemies holds " + enemy);
	}

	public static AIWrapper AI(Alliance.Name alliance)
	{
		return TestGame.Find<AIWrapper>("AI_" + alliance);
	}

	/// <summary>What the AI wants (its needs and its current wants): arm, attack, expand, research, disarm.</summary>
	internal static void Wants(Subcommandante sc, params float[] w)
	{
		sc.SetParameters(w.Select(x => (double)x).ToArray());
		AISettings s = sc.SettingsFromAI;
		s.ArmCurrent = w[0];
		s.AttackCurrent = w[1];
		s.ExpansionCurrent = w[2];
		s.ResearchCurrent = w[3];
		s.DisarmCurrent = w[4];
	}

	/// <summary>
	/// Once the attacker's nation is at hand, its AI is made to want nothing but attacks, and the
	/// player makes the first move (a cruise missile built at USA_1, or the given move): standard
	/// mode begins, and the AI's next act, a second later, is the attack.
	/// </summary>
	internal static void FirstMove(TestGame g, Nation attacker, System.Action move = null)
	{
		Play(g, 30, () => attacker.currentstate == Nation.State.active);
		Wants(attacker.CurrentAlliance.AI, 0, 1, 0, 0, 0);
		attacker.CurrentAlliance.AI.Wrapper.SetActionDelay(1f);
		if (move != null) {
			move();
		}
		else {
			g.Run("tap USA_1", "wait 0.3", "click PressRocket1_");
		}
	}

	/// <summary>
	/// The nation took a hit: the health averages of the alliances differ (on equal health the
	/// decision map drops one attack in two), counted as the map counts every five seconds.
	/// </summary>
	internal static void Hit(string nation)
	{
		TestGame.Nation(nation).RecieveDamage();
		DecisionMap.Instance.Recalculate();
	}

	[Fact]
	public void EnemyStandsByUntilThePlayersFirstMoveThenAttacksThePlayer()
	{
		TestGame g = StartAgainst(Alliance.Name.WesternEurope, 1);
		Hit("USA_2");
		TestGame.Nation("WesternEurope_1").rocketAmount[2] = 1;   // an ICBM, both US nations in reach
		Play(g, 10);
		Assert.Contains("enemies WesternEurope(StandByAtBeginning)", g.Run("state"));
		Assert.Empty(RocketMap.Instance.History);

		FirstMove(g, TestGame.Nation("WesternEurope_1"));
		Assert.Contains("game: mode Standard, enemies WesternEurope(Standard)", g.Run("state"));
		Play(g, 5, () => RocketMap.Instance.History.Count > 0);
		RocketMapEntry launch = RocketMap.Instance.History.Single();
		Assert.Equal("WesternEurope_1", launch.AttackingNation.name);
		Assert.Equal(Alliance.Name.USA, launch.AttackedAlliance.AllianceName);
		Play(g, 8);
		Assert.True(TestGame.Nation("USA_1").health + TestGame.Nation("USA_2").health < 8 + 7);   // hit
	}

	[Fact]
	public void TitForTatStrikesTheAllianceThatHitItAndWithoutAGrudgeTurnsStandard()
	{
		TestGame g = StartAgainst(Alliance.Name.WesternEurope, 2);
		TestGame.Nation("WesternEurope_1").rocketAmount[2] = 1;
		TestGame.Nation("WesternEurope_2").rocketAmount[2] = 1;
		// North Korea attacked Western Europe twenty times: every trigger of the record is met
		for (int i = 0; i < 20; i++) {
			DecisionMap.Instance.ReportDraw(DecisionMap.DrawType.Attack, Alliance.Name.NorthKorea, Alliance.Name.WesternEurope);
		}
		AI(Alliance.Name.WesternEurope).SC.CommandMode = Subcommandante.Mode.TitForTat;
		AI(Alliance.Name.NorthKorea).SC.CommandMode = Subcommandante.Mode.TitForTat;
		Play(g, 8, () => RocketMap.Instance.History.Count > 0);
		string state = g.Run("state");
		Assert.Contains("WesternEurope(TitForTat)", state);
		Assert.Contains("NorthKorea(Standard)", state);
		RocketMapEntry launch = RocketMap.Instance.History.Single();
		Assert.Equal(Alliance.Name.WesternEurope, launch.AttackingNation.currentAllianceName);
		Assert.Equal(Alliance.Name.NorthKorea, launch.AttackedAlliance.AllianceName);
	}

	[Fact]
	public void CrazyEnemyActsOnWantsDrawnAtRandomAndStaysCrazy()
	{
		TestGame g = StartAgainst(Alliance.Name.NorthKorea, 1);
		Subcommandante sc = AI(Alliance.Name.NorthKorea).SC;
		sc.CommandMode = Subcommandante.Mode.Crazy;
		// no need brings up the want to disarm: only a crazy act's draw does
		Play(g, 15, () => sc.SettingsFromAI.DisarmCurrent > 0f);
		Assert.True(sc.SettingsFromAI.DisarmCurrent > 0f);
		Assert.Equal(Subcommandante.Mode.Crazy, sc.CommandMode);
	}

	[Fact]
	public void EnemyBeatenFromSevenNationsDownToOneGivesUpWhileTheOtherPlaysOn()
	{
		TestGame g = StartAgainst(Alliance.Name.NorthKorea, 2);
		Play(g, 3);
		g.Run("tap USA_1", "wait 0.3", "click PressRocket1_");   // the first move: standard mode
		Alliance northKorea = AI(Alliance.Name.NorthKorea).SC.DME.Alliance;
		foreach (string n in new[] { "China_1", "China_2", "Mongolia", "Russia_1", "Russia_2" }) {
			northKorea.AddNation(TestGame.Nation(n));
		}
		Play(g, 6);   // it acts while big
		foreach (Nation n in northKorea.Nations.Where(n => n.name != "NorthKorea_1").ToList()) {
			for (int i = 0; i < 12; i++) {
				n.RecieveDamage();
			}
		}
		Play(g, 6, () => Shell.Instance.Menuswitcher.alertText.text.Length > 0);
		string state = g.Run("state");
		Assert.Contains("alerts: \"north korea gives up\"", state);
		Assert.Contains("NorthKorea(Surrender, out)", state);
		Assert.Matches("NorthKorea_1 +neutral +idle", state);
		Assert.Contains("menu: InGame", state);
	}

	[Fact]
	public void EnemyDefendsAgainstTheRocketNearestItsTargetFromTheRocketMap()
	{
		TestGame g = StartAgainst(Alliance.Name.Brasil, 1, GameOverTests.BrasilUnlocked());
		GameOverTests.ArmAgainstBrasil(1);
		Play(g, 1);
		GameOverTests.Fire(g, "USA_2", "Brasil_1");   // IRBM, the faster rocket
		GameOverTests.Fire(g, "USA_1", "Brasil_2");   // ICBM
		Play(g, 0.3f);
		// one attack warning in ten asks for a defence (System.Random); the test asks as it does
		AI(Alliance.Name.Brasil).SC.RequestDefence();
		Assert.Equal(0, TestGame.Nation("Brasil_1").rocketAmount[0]);   // its interceptor is off
		Assert.Equal("ICBM", RocketMap.Instance.Map.Single().Rocket.name.Replace("(Clone)", ""));
		Play(g, 10);
		Assert.Equal(Nation.State.destroyed, TestGame.Nation("Brasil_2").currentstate);
		Assert.Equal(8, TestGame.Nation("Brasil_1").health);
	}
}
