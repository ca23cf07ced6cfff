using System.Linq;
using System.Reflection;
using AI;
using EvdarelCommon;
using UnityEngine;
using Xunit;

// Alerts and tutorials at their moments; the end of a game (won, lost, true ending)
// with its screen and saved counters, restart and back to the selection.
public class GameOverTests
{
	static Menuswitcher Menus { get { return Shell.Instance.Menuswitcher; } }

	/// <summary>A save folder where Brasil is unlocked (South America conquered as the USA).</summary>
	public static string BrasilUnlocked(int wonUsa = 0)
	{
		string dir = new TestGame().SaveDir;   // this first start did the one-time discrepancy check
		PlayerPrefsCommon.SetInt("conqueredSouthAmerica", 1);
		PlayerPrefsCommon.SetInt("playedUSA", 1);
		PlayerPrefsCommon.SetInt("wonUSA", wonUsa);
		PlayerPrefsCommon.Save();
		return dir;
	}

	/// <summary>
	/// Brasil is the alliance the USA sees: USA_2 gets an IRBM for Brasil_1, USA_1 an ICBM for
	/// Brasil_2. Brasil_1 keeps that many cruise missiles (its interceptors), and Brasil's AI makes
	/// no move (it would build more now and then).
	/// </summary>
	internal static void ArmAgainstBrasil(int brasilCruise)
	{
		TestGame.Nation("USA_2").rocketAmount[1] = 1;
		TestGame.Nation("USA_1").rocketAmount[2] = 1;
		TestGame.Nation("Brasil_1").rocketAmount[0] = brasilCruise;
		AiTests.AI(Alliance.Name.Brasil).SetActionDelay(1000f);
	}

	internal static void Fire(TestGame g, string from, string at)
	{
		g.Run("tap " + from, "wait 0.3", "click PressAttack_", "tap " + at);
	}

	static string Line(TestGame g, string start)
	{
		return g.Run("state").Split('\n').First(l => l.StartsWith(start));
	}

	static bool Shows(Menuswitcher.MainMenus menu)
	{
		return Menus.currentMenu == menu;
	}

	[Fact]
	public void CityHitAndWipedOutEnemyShowOnTheAlertLineWhileTheGameGoesOn()
	{
		TestGame g = AiTests.StartAgainst(Alliance.Name.Brasil, 2, BrasilUnlocked());
		ArmAgainstBrasil(0);
		AiTests.Play(g, 1);
		Fire(g, "USA_2", "Brasil_1");
		AiTests.Play(g, 10, () => Menus.alertText.text.Length > 0);
		Assert.Contains("\"brasilia destroyed, population 4 lost\"", Line(g, "alerts:"));
		Fire(g, "USA_1", "Brasil_2");
		AiTests.Play(g, 15, () => Menus.alertText.text.Contains("wiped out"));
		Assert.Contains("\"brazil has been wiped out\"", Line(g, "alerts:"));
		Assert.Contains("Brasil(Standard, out)", Line(g, "game:"));
		AiTests.Play(g, 4);
		Assert.Equal("alerts: none shown, queued 0, give-ups 0", Line(g, "alerts:"));
		Assert.True(Shows(Menuswitcher.MainMenus.InGame));
	}

	[Fact]
	public void TutorialsComeAtTenRocketsTwoThirtyAndSixtySecondsAndTheFirstAttackWarning()
	{
		TestGame g = AiTests.StartAgainst(Alliance.Name.WesternEurope, 1, null, () => {
			AiTests.AI(Alliance.Name.USA).techTreeStart = new int[] { 0, 0, 1, 0 };   // early warning
			TestGame.Nation("USA_1").rocketAmount = new int[] { 3, 0, 2 };
			TestGame.Nation("USA_2").rocketAmount = new int[] { 3, 0, 2 };
		});
		TestGame.Nation("WesternEurope_1").rocketAmount[2] = 1;
		Assert.Equal("15@0 16@0 1@2 2@2 3@2", string.Join(" ", AiTests.Play(g, 3)));
		AiTests.Hit("USA_2");
		// the first move: the enemy turns standard and attacks
		AiTests.FirstMove(g, TestGame.Nation("WesternEurope_1"), () => Fire(g, "USA_1", "Canada"));
		string alerts = string.Empty;
		Player player = TestGame.Find<Player>("Player1Control");
		AiTests.Play(g, 90, () => { alerts += Menus.alertText.text; return player.totaltime > 61f; });
		string pages = string.Join(" ", AiTests.Pages);
		Assert.Contains("4@30 5@30 6@30 7@30", pages);
		Assert.Contains("10@60 11@60 12@60 13@60 19@60 14@60", pages);
		Assert.Matches("8@[0-9]+ 9@", pages);
		Assert.Contains("incoming rocket: impact ahead", alerts);
	}

	// Dice that always show 0: every "maybe" is a yes, every pick the first.
	class DiceShowingZero : System.Random
	{
		protected override double Sample() { return 0.0; }
	}

	[Fact]
	public void EnemyResearchingASuperWeaponIsAnnounced()
	{
		TestGame g = AiTests.StartAgainst(Alliance.Name.WesternEurope, 1, null,
			() => AiTests.AI(Alliance.Name.WesternEurope).techTreeStart = new int[] { 4, 0, 0, 0 });
		Subcommandante we = AiTests.AI(Alliance.Name.WesternEurope).SC;
		AiTests.Wants(we, 0, 0, 0, 1, 0);
		// its research minister picks the missile branch (the last level opens the super weapons),
		// then takes the chance to research one
		object minister = typeof(Subcommandante).GetField("researchMinister", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(we);
		typeof(Agent).GetField("rnd", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(minister, new DiceShowingZero());
		AiTests.Play(g, 3);
		g.Run("tap USA_1", "wait 0.3", "click PressRocket1_");   // the first move: standard mode
		AiTests.Play(g, 60, () => Menus.alertText.text.Contains("super weapon"));
		Assert.Matches("alerts: \"western europe is researching a super weapon: (tsar|stealthbomber)\"", Line(g, "alerts:"));
	}

	[Fact]
	public void WinningEndsInSlowMotionOnTheFiguresSavesTheCountersAndTheSecondWinUnlocksRussia()
	{
		TestGame g = AiTests.StartAgainst(Alliance.Name.Brasil, 1, BrasilUnlocked(1));
		ArmAgainstBrasil(0);
		AiTests.Play(g, 1);
		Fire(g, "USA_2", "Brasil_1");
		Fire(g, "USA_1", "Brasil_2");
		float slowest = 1f;
		AiTests.Play(g, 15, () => { slowest = Mathf.Min(slowest, Time.timeScale); return Shows(Menuswitcher.MainMenus.GameOver); });
		Assert.Equal(0.3f, slowest);
		AiTests.Play(g, 3);   // the figures come line by line
		string state = g.Run("state");
		Assert.Matches("game over: you won \\| time 0:[0-9]{2} \\| megatons 13.7 \\| population lost 4\n", state);
		Assert.Contains("unlock notice \"new alliance unlocked: russia\"", state);
		Assert.Equal(2, PlayerPrefsCommon.GetInt("playedUSA", 0));
		Assert.Equal(2, PlayerPrefsCommon.GetInt("wonUSA", 0));

		g.Run("click Do_BackToSelection_", "swipe left", "swipe left", "swipe left");   // WE, NK, then Russia
		Assert.Contains("selection: Russia", g.Run("state"));
	}

	[Fact]
	public void LosingTheLastNationEndsTheGameLostAndRestartPlaysAgainstTheSameEnemy()
	{
		TestGame g = AiTests.StartAgainst(Alliance.Name.NorthKorea, 1, null, () => {
			TestGame.Nation("USA_2").currentAllianceName = Alliance.Name.neutral;   // the USA holds USA_1 only
		});
		AiTests.Hit("USA_1");
		TestGame.Nation("NorthKorea_1").rocketAmount[2] = 1;
		AiTests.Play(g, 3);
		AiTests.FirstMove(g, TestGame.Nation("NorthKorea_1"));
		AiTests.Play(g, 20, () => Shows(Menuswitcher.MainMenus.GameOver));
		AiTests.Play(g, 3);
		Assert.Matches("game over: you lost \\| time 0:[0-9]{2} \\| megatons [0-9.]+ \\| population lost 6\n", g.Run("state"));
		Assert.Equal(1, PlayerPrefsCommon.GetInt("playedUSA", 0));
		Assert.Equal(0, PlayerPrefsCommon.GetInt("wonUSA", 0));

		g.Run("click Do_Restart_");
		AiTests.Play(g, 1);
		string state = g.Run("state");
		Assert.Contains("menu: InGame", state);
		Assert.Contains("game: mode StandByAtBeginning, enemies NorthKorea(StandByAtBeginning)", state);
		Assert.Contains("player: alliance USA, playing", state);
		Assert.Matches("USA_1 +USA +active +health 8 ", state);
	}

	[Fact]
	public void DisarmingEveryRocketLeadsTheEnemyToDisarmIntoTheTrueEndingThenBackToTheSelection()
	{
		TestGame g = AiTests.StartAgainst(Alliance.Name.NorthKorea, 1);
		AiTests.Play(g, 3);
		g.Run("tap USA_2", "wait 0.3", "click PressRocket1_");   // the first move: standard mode
		g.Run("tap USA_1", "wait 0.3", "click PressDestroy_", "wait 0.3", "click PressRocket1_");
		Assert.Contains("game: mode TowardsTrueEnding, enemies NorthKorea(TowardsTrueEnding)", g.Run("state"));
		Nation usa2 = TestGame.Nation("USA_2");
		AiTests.Play(g, 12, () => usa2.currentstate == Nation.State.active);
		g.Run("tap USA_2", "wait 0.3", "click PressDestroy_", "wait 0.3", "click PressRocket1_");
		string alerts = string.Empty;
		AiTests.Play(g, 90, () => { alerts += Menus.alertText.text; return Shows(Menuswitcher.MainMenus.TrueEnd); });
		Assert.Contains("usa reduces its arsenal", alerts);
		Assert.Equal(0, AiTests.AI(Alliance.Name.NorthKorea).SC.DME.NumRocketsTotal);
		AiTests.Play(g, 3);
		Assert.Matches("true end: true ending: no rockets left \\| time 0:[0-9]{2} \\| megatons 0.0 \\| population lost 0\n", g.Run("state"));
		Assert.Equal(1, PlayerPrefsCommon.GetInt("foundTrueEnding", 0));

		g.Run("click Do_BackToSelection_");
		Assert.Contains("selection: USA", g.Run("state"));
		g.Run("click Do_StartGame1", "wait 1");
		Assert.True(Shows(Menuswitcher.MainMenus.InGame));
		Assert.True(AIGame.Instance.EnemyAIs.Single().IsRunning);
	}
}
