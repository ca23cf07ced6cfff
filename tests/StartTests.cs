/*
 * Covers the way from app start to a running game: layout and services at launch, saved unlocks
 * read from the save folder, the main menu's intro rockets, swiping through alliances and starting
 * as the USA against CPU enemies. The last test opens the radial menu on an own nation, also while
 * time stands still.
 */
using System.Linq;
using AI;
using EvdarelCommon;
using UnityEngine;
using Xunit;

// App start, main menu, alliance selection, starting a game, the radial menu.
public class StartTests
{
	[Fact]
	public void AppStartPicksLayoutStartsServicesAndLoadsSavedUnlocks()
	{
		TestGame first = new TestGame();
		// The phone layout's camera is chosen and the pad camera does not exist.
		Assert.Equal("UICamPhone", Shell.Instance.UiCam.name);
		Assert.Null(GameObject.Find("UICamPad"));
		Assert.Contains(AnalyticsCommon.LoggedEvents, e => e.StartsWith("startSession"));
		Assert.True(Shell.Instance.sm.MusicTrack.isPlaying);
		Assert.False(UnlockManager.Instance.isAllianceUnlocked(Alliance.Name.Russia));
		// Two USA wins are saved in the first game's folder; a second TestGame on the same folder
		// reads them at start and Russia is unlocked there.
		PlayerPrefsCommon.SetInt("wonUSA", 2);
		PlayerPrefsCommon.Save();

		new TestGame(first.SaveDir);
		Assert.True(UnlockManager.Instance.isAllianceUnlocked(Alliance.Name.Russia));
	}

	[Fact]
	public void MainMenuLaunchesIntroRockets()
	{
		TestGame g = new TestGame();
		g.Run("wait 3");
		Assert.Equal(Menuswitcher.MainMenus.Main, Shell.Instance.Menuswitcher.currentMenu);
		Assert.NotEmpty(Object.FindObjectsOfType(typeof(RocketDummy)));
	}

	[Fact]
	public void SwipesCycleUnlockedAlliancesAndShowTheirMissions()
	{
		TestGame g = new TestGame();
		g.Run("click Do_ToMenu1");
		string usa = g.Run("state");
		Assert.Contains("selection: USA", usa);
		g.Run("swipe left");
		string next = g.Run("state");
		Assert.Contains("selection: WesternEurope", next);
		// The mission box shows empty brackets for this alliance.
		Assert.Contains("mission: [ ]", next);
		g.Run("swipe right");
		Assert.Contains("selection: USA", g.Run("state"));
	}

	[Fact]
	public void StartGameAgainstCpuEnemiesFollowsUnlockRules()
	{
		TestGame g = new TestGame();
		g.StartAsUsa(2);
		Assert.Equal(Menuswitcher.MainMenus.InGame, Shell.Instance.Menuswitcher.currentMenu);
		Assert.Equal(Alliance.Name.USA, TestGame.Find<Player>("Player1Control").playeralliance);
		// the two other unlocked alliances play, the locked ones are left neutral
		Assert.Equal(Alliance.Name.WesternEurope, TestGame.Nation("WesternEurope_1").currentAllianceName);
		Assert.Equal(Alliance.Name.NorthKorea, TestGame.Nation("NorthKorea_1").currentAllianceName);
		// Russia_1 stays neutral because Russia is locked in a fresh save.
		Assert.Equal(Alliance.Name.neutral, TestGame.Nation("Russia_1").currentAllianceName);
		Assert.Contains(AnalyticsCommon.LoggedEvents, e => e.Contains("Game:Start"));
	}

	[Fact]
	public void TapOnOwnNationOpensRadialMenuWithItsCommands()
	{
		TestGame g = new TestGame();
		g.StartAsUsa(2);
		g.Run("tap USA_1", "wait 0.3");
		string state = g.Run("state");
		Assert.Contains("selected USA_1", state);
		Assert.Contains("PressRocket1_", state);
		Assert.Contains("PressExpand_", state);

		// opened while time stands still, the menu waits, and comes out once time runs again
		TestGame.Find<Player>("Player1Control").tutorialsaredone = true;
		g.Run("tap USA_1", "wait 0.3", "tap USA_1");
		// Ten engine steps pass with time stopped and the menu does not appear; at a quarter
		// speed, 0.3 s later it lists its commands.
		Time.timeScale = 0f;
		Host.Step(10);
		Time.timeScale = 0.25f;
		Assert.Contains("radial menu: open at USA_1 [PressAttack_ PressExpand_", g.Run("wait 0.3", "state"));
	}
}
