using System;
using System.Collections.Generic;
using System.Linq;
using AI;
using Xunit;
using WT = AI.TechTreeSuperWeapon.WeaponTypes;
using WS = AI.TechTreeSuperWeapon.WeaponStates;

// The AI's rules: research levels and effects, super weapon states, the decision
// map's statistics and tit-for-tat records, the order stacks. Driven through their callers in the game.
public class AiRulesTests
{
	// A game as USA against WesternEurope and NorthKorea (both in stand-by: they only research and
	// expand); the trees start at the given levels (AIWrapper.techTreeStart), no tutorial pauses.
	static TestGame Start(int[] usaTree, int[] westernEuropeTree = null)
	{
		TestGame g = new TestGame();
		TestGame.Find<AIWrapper>("AI_USA").techTreeStart = usaTree;
		if (westernEuropeTree != null) {
			TestGame.Find<AIWrapper>("AI_WesternEurope").techTreeStart = westernEuropeTree;
		}
		g.Run("click Do_ToMenu1", "click Do_StartGame2");
		TestGame.Find<Player>("Player1Control").tutorialsaredone = true;
		return g;
	}

	[Fact]
	public void ResearchRaisesTheAlliancesLevelUpToFiveAndItsNationsTakeTheEffects()
	{
		TestGame g = Start(new[] { 4, 2, 1, 2 });
		TechTree tree = AIGame.Instance.PlayerAI.SC.TechTree;
		Nation usa1 = TestGame.Nation("USA_1"), usa2 = TestGame.Nation("USA_2");
		int superWeaponNews = 0;
		tree.SuperWeaponUpdateEvent += (s, e) => superWeaponNews++;
		usa2.RecieveDamage();
		usa2.RecieveDamage();
		usa1.Research(null, TechTree.Branches.MISSILE);
		usa2.Research(null, TechTree.Branches.NATION);
		g.Run("wait 29");
		Assert.Equal(Nation.State.researching, usa2.currentstate);
		Assert.Equal(2, tree.GetLevel(TechTree.Branches.NATION));
		g.Run("wait 2");
		// MISSILE 5: ICBM upgrade, both super weapons open for research, announced (the HUD shows it)
		Assert.Equal(5, tree.GetLevel(TechTree.Branches.MISSILE));
		Assert.True(tree.Icbmupgrade);
		Assert.Equal(2, superWeaponNews);
		Assert.Equal(WS.CanResearch, tree.GetSuperWeaponState(WT.TSAR));
		Assert.Equal(WS.CanResearch, tree.GetSuperWeaponState(WT.STEALTHBOMBER));
		Assert.Contains("Do_NewSuperWeapon_ \"unresearched\"", g.Run("state"));
		// NATION 3 (civil defense): every nation's health x1.5 up to the new maximum 12
		Assert.Equal(12, tree.MaxHealth);
		Assert.Equal(new[] { 12, 9 }, new[] { usa1.health, usa2.health });

		usa1.Research(null, TechTree.Branches.EFFICIENCY);   // 3: research labs
		usa2.Research(null, TechTree.Branches.RECON);        // 2: spy satellites
		g.Run("wait 31");
		Assert.All(AIGame.Instance.EnemyAIs, e => Assert.True(e.SC.TechTree.Blockvisibility && !e.SC.TechTree.Displaymissiles));

		// research takes 20 s now; a complete branch researched again (as the AI does) stays at 5
		usa2.Research(null, TechTree.Branches.NATION);       // 4: hardened silos
		usa1.Research(AIGame.Instance.PlayerAI.SC, TechTree.Branches.MISSILE);
		g.Run("wait 19");
		Assert.Equal(3, tree.GetLevel(TechTree.Branches.NATION));
		g.Run("wait 2");
		Assert.Equal(4, tree.GetLevel(TechTree.Branches.NATION));
		// capacity recalculated on every nation: 5 at full health, less when damaged
		Assert.Equal(new[] { 5, 4 }, new[] { usa1.MaxRocketCapacity, usa2.MaxRocketCapacity });
		Assert.Equal(5, tree.GetLevel(TechTree.Branches.MISSILE));
		Assert.Equal(2, superWeaponNews);
		Assert.Equal(Nation.State.active, usa1.currentstate);
	}

	[Theory]
	[InlineData(WT.STEALTHBOMBER, WT.TSAR)]
	public void SuperWeaponIsResearchedBuiltUsedAndBuiltAgainAsTheAiDrivesIt(WT type, WT other)
	{
		TestGame g = Start(new int[4], new[] { 5, 5, 5, 5 });
		Subcommandante ai = TestGame.Find<AIWrapper>("AI_WesternEurope").SC;
		TechTree tree = ai.TechTree;
		SuperWeaponManager manager = ai.DME.Alliance.SuperWeaponManager;
		List<string> news = new List<string>();
		tree.SuperWeaponUpdateEvent += (s, e) => news.Add(e.WeaponType + " " + e.WeaponState);
		Assert.Equal(WS.CanResearch, tree.GetSuperWeaponState(type));
		Assert.False(tree.IsFull);

		g.Run("wait 0.5");   // past the manager's start (it stops coroutines for 0.2 s)
		manager.ResearchSuperWeapon(type);                                 // ResearchMinister
		Assert.Throws<Exception>(() => manager.ResearchSuperWeapon(other));  // one per alliance
		g.Run("wait 119");
		Assert.Empty(news);
		g.Run("wait 2");
		// the other one closes, the researched one is announced last (the HUD shows the latest)
		Assert.Equal(new[] { other + " Idle", type + " CanBuild" }, news);
		Assert.Equal(type, tree.ChosenSuperWeapon);
		Assert.True(tree.IsFull);

		manager.BuildSuperWeapon();                                        // DefenseMinister
		float build = AISettings.TIME_TO_BUILD_SUPERWEAPON[type];
		g.Run("wait " + (build - 1));
		Assert.Equal(WS.CanBuild, tree.GetSuperWeaponState(type));
		g.Run("wait 2");
		Assert.Equal(type + " CanUse", news.Last());

		manager.ConfirmSuperWeaponUse();                                   // General, after launching it
		if (type == WT.STEALTHBOMBER) {
			// the bomber stays usable while it flies and is announced again when it comes home
			Assert.Equal(WS.CanUse, tree.GetSuperWeaponState(type));
			manager.ConfirmStealthHomecoming();
			Assert.Equal(new[] { type + " CanUse", type + " CanUse" }, news.Skip(2));
			manager.ConfirmStealthDestroyed();
		}
		Assert.Equal(WS.CanBuild, tree.GetSuperWeaponState(type));
		Assert.Equal(type + " CanBuild", news.Last());
		Assert.Equal(WS.Idle, tree.GetSuperWeaponState(other));
	}

	[Fact]
	public void DecisionMapEntryCountsItsAllianceAndAnnouncesEachNewRocketTotal()
	{
		TestGame g = Start(new[] { 0, 4, 0, 2 });   // health 12, capacity 5, fast dual cruise building
		Nation usa1 = TestGame.Nation("USA_1"), usa2 = TestGame.Nation("USA_2");
		usa2.ExpandTo(null, TestGame.Nation("Canada"));
		DecisionMapEntry dme = AIGame.Instance.PlayerAI.SC.DME;
		List<int> announced = new List<int>();
		dme.MinRocketsForFSUpdateEvent += (s, e) => announced.Add(e.NumRocketsTotal);

		g.Run("wait 6");   // first recalculation: the nations as the game started them
		Assert.Equal(new[] { 2f, 24f, 12f }, new[] { dme.NumNations, dme.HealthTotal, dme.HealthAverage });
		Assert.Equal(1, dme.NumRocketsTotal);
		g.Run("wait 7");   // the expansion (12 s): the new nation is counted at once
		Assert.Equal(new[] { 3f, 36f }, new[] { dme.NumNations, dme.HealthTotal });
		Assert.Empty(announced);   // rocket total unchanged

		usa1.BuildRocket(null, RocketController.TYPE_CRUISE);
		usa2.BuildRocket(null, RocketController.TYPE_CRUISE);
		g.Run("wait 12");
		usa1.BuildRocket(null, RocketController.TYPE_CRUISE);
		usa2.BuildRocket(null, RocketController.TYPE_CRUISE);
		g.Run("wait 12");
		Assert.Equal(new[] { 9, 0, 0 }, dme.NumRocketsOfType);
		Assert.Equal(1, dme.ExpansionsOverall);
		Assert.Equal(new[] { 5, 9 }, announced);
		Assert.Contains("Do_NewFirstStrike_ \"ready\"", g.Run("state"));

		// damage lowers the capacity (6 of 12 health: 3 rockets), the rockets above it are lost
		for (int i = 0; i < 6; i++) {
			usa2.RecieveDamage();
		}
		g.Run("wait 6");
		Assert.Equal(new[] { 5, 9, 8 }, announced);
		Assert.Equal(30f, dme.HealthTotal);
		Assert.Contains("Do_NewFirstStrike_ \"low arsenal\"", g.Run("state"));
	}

	[Fact]
	public void EnemyChosenWithoutFocusOffersNoDestroyedNationItsAllianceStillLists()
	{
		Start(new int[4]);
		Subcommandante we = TestGame.Find<AIWrapper>("AI_WesternEurope").SC;
		Nation usa2 = TestGame.Nation("USA_2");
		foreach (Nation n in AIGame.Instance.AllNations) {
			if (n != usa2 && n.currentAllianceName != Alliance.Name.WesternEurope) {
				n.currentstate = Nation.State.destroyed;
			}
		}
		for (int i = 0; i < 30; i++) {
			Nation target = DecisionMap.Instance.GetEnemyNationToAttack(we, Alliance.Name.neutral);
			Assert.True(target == null || target == usa2);
		}
	}

	[Fact]
	public void TitForTatOwesRetaliationServesItParolesAndForgives()
	{
		new TestGame();
		DecisionMap map = DecisionMap.Instance;
		Alliance.Name usa = Alliance.Name.USA, we = Alliance.Name.WesternEurope;
		Action attack = () => map.ReportDraw(DecisionMap.DrawType.Attack, we, usa);
		// moves without a target alliance record nothing
		map.ReportDraw(DecisionMap.DrawType.BuildRocket, we);
		map.ReportDraw(DecisionMap.DrawType.Expand, we);
		map.ReportDraw(DecisionMap.DrawType.Disarm, we);
		map.ReportDraw(DecisionMap.DrawType.CounterStrike, we, usa);
		Assert.Null(map.GetTitForTatEntries(usa));

		// 12 attacks in a row meet every trigger (AISettings TIT_FOR_TAT_TRIGGER_N*)
		for (int i = 0; i < 12; i++) attack();
		TitForTat tft = map.GetTitForTatEntries(usa);
		int owed = tft.CummulatedStack;
		Assert.InRange(owed, 1, 12);
		map.ReportDraw(DecisionMap.DrawType.Research, Alliance.Name.NorthKorea);   // friendly
		Assert.Equal(we, tft.GetMostEvilAllianceName());
		Assert.Equal(we, tft.GetRandomAllianceName());
		Assert.Null(map.GetTitForTatEntries(we));

		// one retaliation served per turn; then parole: TIT_FOR_TAT_PAROLE_DRAWS attacks owe nothing
		map.Recalculate();
		Assert.Equal(owed - 1, tft.CummulatedStack);
		while (tft.CummulatedStack > 0) map.Recalculate();
		for (int i = 0; i < AISettings.TIT_FOR_TAT_PAROLE_DRAWS; i++) attack();
		Assert.Equal(0, tft.CummulatedStack);
		attack();
		Assert.Equal(1, tft.CummulatedStack);

		// amnesty after TIT_FOR_TAT_PAROLE_CLEAN_DRAWS friendly draws in a row
		for (int i = 1; i < AISettings.TIT_FOR_TAT_PAROLE_CLEAN_DRAWS; i++) map.ReportDraw(DecisionMap.DrawType.Disarm, we);
		map.Recalculate();
		Assert.Equal(we, tft.GetMostEvilAllianceName());
		map.ReportDraw(DecisionMap.DrawType.Disarm, we);
		map.Recalculate();
		Assert.Equal(Alliance.Name.neutral, tft.GetMostEvilAllianceName());
	}

	[Fact]
	public void OrderQueueServesByPriorityNewestFirstAndDropsTheOldestOfAFullStack()
	{
		new TestGame();
		OrderQueue queue = new OrderQueue();
		queue.InsertOrder(new Order(Order.OrderType.Research, Order.OrderPrio.Low));
		foreach (Order.OrderType t in new[] { Order.OrderType.Arm, Order.OrderType.Disarm, Order.OrderType.Attack, Order.OrderType.Expand }) {
			queue.InsertOrder(new Order(t, Order.OrderPrio.Default));   // stacks hold ORDER_STACK_LENGTHS
		}
		queue.InsertOrder(new Order(Order.OrderType.Defend, Order.OrderPrio.High));
		Order.OrderType[] served = Enumerable.Range(0, 6).Select(i => queue.GetNextOrder().Type).ToArray();
		Assert.Equal(new[] { Order.OrderType.Defend, Order.OrderType.Expand, Order.OrderType.Attack,
			Order.OrderType.Disarm, Order.OrderType.Research, Order.OrderType.None }, served);
	}
}
