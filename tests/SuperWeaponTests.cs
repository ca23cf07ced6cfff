/*
 * Plays as the USA against CPU alliances and follows super weapons through research, building,
 * firing and their return or loss, and the highlight button through research and cooldown.
 * StartWith sets tech levels before the start and turns tutorials off, Hud cuts the HUD part out
 * of the state text, and WaitUntil polls until a condition holds or fails the test. The HUD text
 * gives each button's state and whether it is switched off.
 */
using System;
using System.Globalization;
using System.Linq;
using AI;
using UnityEngine;
using Xunit;

// Super weapons (TSAR, stealth bomber) from the HUD button, highlighting the alliances.
public class SuperWeaponTests
{
	const TechTreeSuperWeapon.WeaponTypes Tsar = TechTreeSuperWeapon.WeaponTypes.TSAR;
	const TechTreeSuperWeapon.WeaponTypes Bomber = TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER;

	// A game as USA whose alliances start at these tech levels (MISSILE, NATION, RECON, EFFICIENCY).
	static TestGame StartWith(int[] usa, int[] westernEurope = null)
	{
		TestGame g = new TestGame();
		// Tech levels are set before StartAsUsa, so the game starts with them.
		TestGame.Find<AIWrapper>("AI_USA").techTreeStart = usa;
		if (westernEurope != null) {
			TestGame.Find<AIWrapper>("AI_WesternEurope").techTreeStart = westernEurope;
		}
		g.StartAsUsa(2);
		TestGame.Find<Player>("Player1Control").tutorialsaredone = true;
		return g;
	}

	static string Hud(TestGame g)
	{
		string state = g.Run("state");
		// From the "hud: " line to the end of the state; without that line IndexOf gives -1 and
		// Substring throws.
		return state.Substring(state.IndexOf("hud: "));
	}

	static TechTree UsaTree { get { return AIGame.Instance.PlayerAI.SC.TechTree; } }

	static void WaitUntil(TestGame g, Func<bool> done, float seconds)
	{
		// Polls in 0.1 s waits; a limit of 20 s is at most 200 waits, and the closing assert fails
		// the test if the condition never came true.
		for (float t = 0f; t < seconds && !done(); t += 0.1f) {
			g.Run("wait 0.1");
		}
		Assert.True(done());
	}

	[Fact]
	public void TsarIsResearchedInTheResearchMenuBuiltAndFiredFromTheHudButton()
	{
		TestGame g = StartWith(new int[] { 4, 0, 0, 0 });
		// no super weapon research before the MISSILE branch is complete
		g.Run("tap USA_2", "wait 0.3", "click PressResearch_", "click ResearchSuperWeaponRequest1");
		Assert.Contains("Do_NewSuperWeapon_ \"locked\" off", Hud(g));
		// One more MISSILE research, taking under 31 s, completes the branch from level 4.
		g.Run("tap USA_1", "wait 0.3", "click PressResearch_", "click ResearchRequest0", "wait 31");
		Assert.Contains("Do_NewSuperWeapon_ \"unresearched\" off", Hud(g));

		g.Run("tap USA_2", "wait 0.3", "click PressResearch_", "click ResearchSuperWeaponRequest1");
		Assert.Contains("Do_NewSuperWeapon_ \"researching\" off", Hud(g));
		// a second super weapon research is not taken while one runs
		string again = g.Run("tap USA_2", "wait 0.3", "click PressResearch_", "click ResearchSuperWeaponRequest2");
		Assert.DoesNotContain("Exception", again);
		// After 120 s the TSAR is chosen and the bomber stays idle, so the second request was not
		// taken.
		g.Run("wait 120");
		Assert.Equal(Tsar, UsaTree.ChosenSuperWeapon);
		Assert.Equal(TechTreeSuperWeapon.WeaponStates.Idle, UsaTree.GetSuperWeaponState(Bomber));
		Assert.Contains("Do_NewSuperWeapon_ \"ready to build\",", Hud(g));

		g.Run("click Do_NewSuperWeapon_");
		Assert.Contains("Do_NewSuperWeapon_ \"building\" off", Hud(g));
		g.Run("wait 45");
		Assert.Contains("Do_NewSuperWeapon_ \"ready\",", Hud(g));

		g.Run("click Do_NewSuperWeapon_");
		Assert.Equal(Player.Command.readysuperweapon, TestGame.Find<Player>("Player1Control").selectedcommand);
		// The tap fires at once: the same Run's state already lists the TSAR.
		string fired = g.Run("tap Brasil_1", "state");
		Assert.Contains("TSAR of USA", fired);
		// used up: to be built again
		Assert.Contains("Do_NewSuperWeapon_ \"ready to build\",", fired);
		Assert.Equal(AIGame.Mode.Standard, AIGame.Instance.GameCommandMode);
		g.Run("wait 20");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(TSAR)));
		Assert.Equal(Nation.State.destroyed, TestGame.Nation("Brasil_1").currentstate);
		// its blast reaches the neighbour too
		Assert.Equal(Nation.State.destroyed, TestGame.Nation("Brasil_2").currentstate);
	}

	[Fact]
	public void StealthBomberStrikesAndFliesHomeReadyForTheNextMission()
	{
		// Starting at MISSILE level 5, the bomber can be researched at once: 121 s of research,
		// then 31 s of building.
		TestGame g = StartWith(new int[] { 5, 0, 0, 0 });
		g.Run("tap USA_2", "wait 0.3", "click PressResearch_", "click ResearchSuperWeaponRequest2", "wait 121");
		g.Run("click Do_NewSuperWeapon_", "wait 31");
		Assert.Contains("Do_NewSuperWeapon_ \"ready\",", Hud(g));

		// a tap on an own nation calls the mission off
		g.Run("click Do_NewSuperWeapon_", "tap USA_1");
		Assert.Contains("Do_NewSuperWeapon_ \"ready\",", Hud(g));
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(StealthBomber)));

		// the strike hits Brasil_1 away from its centre and its capital
		Vector3 centre = TestGame.Nation("Brasil_1").transform.position;
		city capital = TestGame.Find<city>("Brasilia");
		// The point lies 6 units beyond the centre, away from the capital, then is scaled back to
		// the centre's distance from the origin before it is turned into screen coordinates.
		Vector3 strike = Camera.main.WorldToScreenPoint((centre + (centre - capital.transform.position).normalized * 6f).normalized * centre.magnitude);
		// Invariant culture keeps the decimal point a dot whatever the machine's locale.
		g.Run("click Do_NewSuperWeapon_", string.Format(CultureInfo.InvariantCulture, "tapxy {0} {1}", strike.x, strike.y));
		StealthBomber bomber = (StealthBomber)UnityEngine.Object.FindObjectsOfType(typeof(StealthBomber)).Single();
		// While the bomber is out, the button stays "ready" but is off.
		Assert.Contains("Do_NewSuperWeapon_ \"ready\" off", Hud(g));
		WaitUntil(g, () => TestGame.Nation("Brasil_1").currentstate == Nation.State.destroyed, 20f);
		Assert.False(capital.destroyed);
		// on its way home it faces home
		g.Run("wait 2");
		Vector3 from = bomber.thebomber.position;
		g.Run("wait 0.1");
		// A positive dot product means the bomber's forward points along its movement over that
		// tenth of a second.
		Assert.True(Vector3.Dot(bomber.thebomber.forward, bomber.thebomber.position - from) > 0f);
		WaitUntil(g, () => UnityEngine.Object.FindObjectsOfType(typeof(StealthBomber)).Length == 0, 40f);
		// home again: usable without being built anew
		Assert.Equal(TechTreeSuperWeapon.WeaponStates.CanUse, UsaTree.GetSuperWeaponState(Bomber));
		Assert.Contains("Do_NewSuperWeapon_ \"ready\",", Hud(g));
	}

	[Fact]
	public void EnemyStealthBomberShotDownByThePlayerMustBeBuiltAgain()
	{
		// USA starts with all tech levels at 0; Western Europe starts at MISSILE level 5.
		TestGame g = StartWith(new int[4], new int[] { 5, 0, 0, 0 });
		AIWrapper we = TestGame.Find<AIWrapper>("AI_WesternEurope");
		SuperWeaponManager weapons = we.SC.DME.Alliance.SuperWeaponManager;
		// the AI's own calls: ResearchMinister researches, DefenseMinister builds, General launches;
		// a research right after a reset runs, a second build order while building is not taken
		weapons.Reset();
		weapons.ResearchSuperWeapon(Bomber);
		g.Run("wait 121");
		weapons.BuildSuperWeapon();
		g.Run("wait 1");
		weapons.BuildSuperWeapon();
		g.Run("wait 31");
		Assert.Equal(TechTreeSuperWeapon.WeaponStates.CanUse, we.SC.TechTree.GetSuperWeaponState(Bomber));
		Nation usa = TestGame.Nation("USA_1");
		Nation launcher = we.SC.DME.Alliance.Nations[0];
		// A request followed by the confirmation launches the bomber at USA_1.
		we.SC.RequestSuperWeapon(usa.transform.position, usa, null);
		weapons.ConfirmSuperWeaponUse();
		StealthBomber bomber = (StealthBomber)UnityEngine.Object.FindObjectsOfType(typeof(StealthBomber))[0];
		Transform hull = bomber.transform.Find("Bomber/Model/Hull");
		// Waits until the hull is within 40 units of USA_1, so it is shot down on its approach.
		WaitUntil(g, () => (hull.position - usa.transform.position).magnitude < 40f, 15f);
		// the nation it started from falls meanwhile
		while (launcher.health > 0) {
			launcher.RecieveDamage();
		}

		g.Run("tap USA_1", "wait 0.3", "click PressAttack_");
		// The tap goes to the screen point of the bomber's intercept target, after the attack
		// command is chosen.
		Vector3 target = Camera.main.WorldToScreenPoint(bomber.InterceptTargetGO.transform.position);
		string shot = g.Run("tapxy " + target.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
			+ target.y.ToString(System.Globalization.CultureInfo.InvariantCulture), "wait 3");
		Assert.DoesNotContain("Exception", shot);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(StealthBomber)));
		// Shot down, the bomber falls back to CanBuild, while one that comes home is CanUse.
		Assert.Equal(TechTreeSuperWeapon.WeaponStates.CanBuild, we.SC.TechTree.GetSuperWeaponState(Bomber));
		g.Run("wait 5");
		// USA_1 keeps health 8, so no bomb fell on it.
		Assert.Equal(8, usa.health);
	}

	[Fact]
	public void HighlightButtonOpensWithAllianceTrackingAndOutlinesEveryAlliance()
	{
		// RECON starts at level 4, and one research of under 31 s opens the highlight.
		TestGame g = StartWith(new int[] { 0, 0, 4, 0 });
		Assert.Contains("Do_NewHighlight_ \"locked\" off", Hud(g));
		g.Run("tap USA_1", "wait 0.3", "click PressResearch_", "click ResearchRequest2", "wait 31");
		Assert.Contains("Do_NewHighlight_ \"ready\"", Hud(g));

		g.Run("click Do_NewHighlight_", "wait 3");
		Assert.Contains("Do_NewHighlight_ \"cooldown\" off", Hud(g));
		foreach (string name in new string[] { "USA_1", "WesternEurope_1", "NorthKorea_1" }) {
			// The outline shows on each alliance's nation, the player's own included.
			Assert.True(TestGame.Nation(name).outlinevisual.enabled, name);
		}
		Assert.Equal(1f, TestGame.Find<AIWrapper>("AI_WesternEurope").hlmaterial.color.a);
		// Twelve seconds later the outlines are gone, and after 45 more the cooldown has ended.
		g.Run("wait 12");
		Assert.False(TestGame.Nation("WesternEurope_1").outlinevisual.enabled);
		g.Run("wait 45");
		Assert.Contains("Do_NewHighlight_ \"ready\"", Hud(g));
		Assert.Contains("clicked Do_NewHighlight_", g.Run("click Do_NewHighlight_"));
	}
}
