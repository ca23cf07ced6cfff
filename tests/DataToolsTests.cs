/*
 * Covers the save database, server time, the OBB loader, dev dump tools, the PSO log and visual
 * components. Most tests start a TestGame. The database test instead runs the example program
 * twice in a process of its own against a fresh save folder. Components the scene lacks are added
 * by hand, and many of them are placed on inactive objects so the test can call Update or set
 * fields before they run. Private state is read through reflection: Field finds the member, Line
 * reads a VectorLine through it, Sprites names the rocket sprites shown, and Drawn gives an object
 * a material with a white colour to fade.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using AI;
using EvdarelCommon;
using UnityEngine;
using Vectrosity;
using Xunit;

// Save database, server time, connection, OBB loader; dev tools and the components that
// draw or animate. Components the scene has no place for are added to the game, as the editor would.
public class DataToolsTests
{
	static FieldInfo Field(object o, string name)
	{
		// GetField returns null when no such field exists, so a later GetValue call would throw.
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
	}

	static VectorLine Line(object component, string field = "myLine")
	{
		// The result is null once the component has released its line, which the final checks of
		// the vector line test rely on.
		return (VectorLine)Field(component, field).GetValue(component);
	}

	// the rocket sprites these tests show, by the id each sprite shows
	static string Sprites(tk2dSprite[] sprites)
	{
		string[] names = { "normal-small", "build-small", "holder", "build-m5", "normal-m3", "debuild-m3" };
		// A sprite with its renderer off shows "-". Any other sprite shows the first name whose
		// "2a_missile-" id equals its spriteId, so an enabled sprite with the holder id gives
		// "holder". First throws when no name matches.
		return string.Join(" ", sprites.Select(s => s.renderer.enabled ? names.First(n => s.GetSpriteIdByName("2a_missile-" + n) == s.spriteId) : "-"));
	}

	static GameObject Drawn(string name, string colour)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Renderer>().material = new Material();
		// A white colour starts the alpha at 1, so the fading effects can be measured on that
		// property.
		go.renderer.material.SetColor(colour, Color.white);
		return go;
	}

	// this singleton starts on first use: only once the game has set the app's folders
	[MethodImpl(MethodImplOptions.NoInlining)]
	static PSO.PSOOutput Pso() { return PSO.PSOOutput.Instance; }

	// the example as a user starts it, in a process of its own, with no input
	static string RunExample(string saveDir)
	{
		// The runner comes from DOTNET_HOST_PATH and falls back to "dotnet" on the PATH.
		ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
		};
		start.ArgumentList.Add("exec");
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
		// The save folder reaches the example only through the GAME_SAVE_DIR variable.
		start.Environment["GAME_SAVE_DIR"] = saveDir;
		using (Process p = Process.Start(start)) {
			// Closing standard input gives the example an immediate end of input.
			p.StandardInput.Close();
			// Reading to the end before WaitForExit keeps the child from blocking on a full output
			// pipe.
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}

	[Fact]
	public void AStartCopiesTheBundledDatabaseAndSavesItsVersionAndALaterStartKeepsTheUsersCopy()
	{
		// A new folder name per run means the first start finds no database there.
		string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Assert.Contains("menu: Main |", RunExample(dir));
		string copy = Path.Combine(dir, "UserGameData.db");
		// FileInfo.Length throws when the file is missing, so this check also proves that the copy
		// was made.
		Assert.Equal(0, new FileInfo(copy).Length);
		// The prefs file holds one tab-separated line per key: a type letter, the key and the
		// value.
		Assert.Contains("i\tDB_VERSION\t1", File.ReadAllLines(Path.Combine(dir, "PlayerPrefs.txt")));
		File.WriteAllText(copy, "the user's data");
		RunExample(dir);
		Assert.Equal("the user's data", File.ReadAllText(copy));
	}

	[Fact]
	public void ServerTimeIsUnixTime()
	{
		Assert.InRange(ServerManager.GetCurrentUnixTimestampSeconds() - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -2.0, 2.0);
		// 86400 s is one day after the epoch, which is 2 January 1970 UTC.
		Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), ServerManager.DateTimeFromUnixTimestampSeconds(86400).ToUniversalTime());
	}

	[Fact]
	public void ObbLoaderButtonLoadsTheGameScene()
	{
		TestGame g = new TestGame(atLoader: true);
		// The server object exists before the loader button is pressed.
		ServerManager server = new GameObject("Server").AddComponent<ServerManager>();
		Assert.StartsWith("menu: -", g.Run("state"));
		string output = g.Run("gui Start Download", "wait 0.2");
		Assert.Contains("skipping obb loading", output);
		Assert.DoesNotContain("Exception", output);
		Assert.Null(GameObject.Find("Loader"));
		Assert.StartsWith("menu: Main |", g.Run("state"));
		// Unity's bool conversion on server is false for a destroyed object. The check therefore
		// means the manager survived the scene load and is still the singleton.
		Assert.True(server && ServerManager.Instance == server);
	}

	[Fact]
	public void DumpButtonsWriteTheWorldAndTheMenuswitcher()
	{
		TestGame g = new TestGame();
		g.StartAsUsa(2);
		// they write into the project's Assets folder: here one in the test's folder
		string ai = g.SaveDir + "/Assets/scripts/AI/";
		Directory.CreateDirectory(ai + "Auto");
		Directory.CreateDirectory(ai + "Data/Out");
		GameObject tools = new GameObject("DevTools");
		WorldDump world = tools.AddComponent<WorldDump>();
		MenuswitcherDump menus = tools.AddComponent<MenuswitcherDump>();
		// Both dumps get their output path from fileName. The {0} in the menu dump's path is
		// filled in, which gives Dump-UICamPhone.txt here.
		Field(world, "fileName").SetValue(world, ai + "Auto/WorldDump.txt");
		Field(menus, "fileName").SetValue(menus, ai + "Data/Out/Dump-{0}.txt");
		g.Run("gui DumpTheWorld!", "gui DumpTheMenuSwitcher!");

		string[] nations = File.ReadAllLines(ai + "Auto/WorldDump.txt");
		// The world dump writes one line per nation.
		Assert.Equal(27, nations.Length);
		string[] usa = nations.Single(l => l.StartsWith("USA_1\t")).Split('\t');
		// Column 1 holds the state, column 6 reads 1 for USA_1, and column 9 holds the neighbour
		// names joined by "|".
		Assert.Equal(new[] { "active", "1", string.Join("|", TestGame.Nation("USA_1").neighbors.Select(n => n.name)) }, new[] { usa[1], usa[6], usa[9] });
		Assert.Contains("currentMenu\tV\tInGame", File.ReadAllLines(ai + "Data/Out/Dump-UICamPhone.txt"));
	}

	[Fact]
	public void PsoOutputShowsEachEnemyAi()
	{
		TestGame g = new TestGame();
		g.StartAsUsa(2);
		PSO.PSOOutput pso = Pso();
		pso.InitWith(2);
		foreach (AIWrapper enemy in AIGame.Instance.EnemyAIs) {
			pso.Log(enemy.SC, 0);
			// The PSO entries are indexed from zero, while SC.index is one higher.
			string text = pso.d[enemy.SC.index - 1].text;
			// The expected start is the alliance number in two digits, then the first three
			// letters of its name: NorthKorea gives "Nor".
			Assert.StartsWith(((int)enemy.allianceName).ToString("00") + " " + enemy.allianceName.ToString().Substring(0, 3) + ": ", text);
			Assert.Contains("/N:02 R:01|00|00 ", text);
		}
	}

	[Fact]
	public void EditorHelpersNameBarsFindNeighboursPlaceCitySpritesAndTurnThemToTheCore()
	{
		TestGame g = new TestGame();
		GameObject tools = new GameObject("EditorTools");
		tools.SetActive(false);   // each runs once, by hand
		getmyprogressbar bars = tools.AddComponent<getmyprogressbar>();
		bars.Update();
		bars.Update();   // a second run finds the bars it has renamed
		Assert.Equal("PGB_USA_1", TestGame.Nation("USA_1").buildprogress.name);

		// nations whose meshes share a vertex are neighbours
		foreach (GameObject n in GameObject.FindGameObjectsWithTag("nation")) {
			// USA_1's mesh takes vertices at the positions of USA_1, USA_2 and Canada, and every
			// other mesh takes only its own nation's position. USA_2 and Canada therefore each
			// share a vertex with USA_1 alone.
			string[] corners = n.name == "USA_1" ? new[] { "USA_1", "USA_2", "Canada" } : new[] { n.name };
			Vector3[] vertices = corners.Select(c => GameObject.Find(c).transform.position).ToArray();
			GameObject.Find(n.name + "_NV").AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = vertices };
		}
		tools.AddComponent<findmyneighbors>().Update();
		// The neighbours are sorted because the order in which they are found is not fixed.
		Assert.Equal(new[] { "Canada", "USA_2" }, TestGame.Nation("USA_1").neighbors.Select(n => n.name).OrderBy(s => s));
		Assert.Equal(new[] { "USA_1" }, TestGame.Nation("USA_2").neighbors.Select(n => n.name));
		// it reads the meshes as they are, making no copies of them
		Assert.All(GameObject.FindGameObjectsWithTag("nation"), n => Assert.Equal(string.Empty, GameObject.Find(n.name + "_NV").GetComponent<MeshFilter>().sharedMesh.name));

		tk2dSprite[] sprites = new tk2dSprite[3];
		for (int i = 0; i < 3; i++) {
			sprites[i] = new GameObject("sprite").AddComponent<tk2dSprite>();
			// The "temp" tag marks the sprites that assignacitysprite hands out to cities.
			sprites[i].gameObject.tag = "temp";
		}
		assignacitysprite assign = tools.AddComponent<assignacitysprite>();
		assign.manag = TestGame.Find<citymanager>("Cities");
		assign.Update();
		lookatcore look = tools.AddComponent<lookatcore>();
		look.target = GameObject.Find("finalglobe").transform;
		look.Update();
		city washington = assign.manag.allcities[0];
		Assert.Equal("CTY_Washington", sprites[0].name);
		Assert.Same(sprites[0], washington.citysprite);
		Assert.Equal(washington.transform.position, sprites[0].transform.position);
		// The sprite must face the world origin, as this dot product of its forward axis with the
		// way back to the origin shows.
		Assert.True(Vector3.Dot(sprites[2].transform.forward, -sprites[2].transform.position.normalized) > 0.999f);
	}

	[Fact]
	public void VectorLineComponentsComputeTheirPoints()
	{
		TestGame g = new TestGame();
		GameObject go = new GameObject("Lines");
		VectorCrossTD cross = go.AddComponent<VectorCrossTD>();
		cross.orentate = VectorCrossTD.Orientation.upperright;
		cross.crossoffset = new Vector2(20f, 30f);
		cross.DrawIt();
		// On the 960 by 640 screen the upper right cross sits 20 in from the right edge (x 940),
		// and this segment runs 10 either side of 30 below the top (y 610).
		Assert.Equal(new[] { new Vector2(940f, 600f), new Vector2(940f, 620f) }, Line(cross, "myLine2").points2);

		GameObject hud = new GameObject("Hud");
		// The object stays inactive while the fields are set, so the components start with those
		// values once it is activated.
		hud.SetActive(false);
		hud.AddComponent<VectorLineHorizontalTD>();
		// the radial line turns about the screen's centre, a quarter turn at 0.25 turns a second
		VectorLineMakerTD ray = hud.AddComponent<VectorLineMakerTD>();
		ray.insideradius = 100f;
		ray.outsideradius = 200f;
		ray.animated = true;
		ray.anglespeed = 0.25f;
		hud.SetActive(true);
		// The outer point starts 200 to the right of the centre (480, 320). A second at 0.25 turns
		// a second is a quarter turn, which brings it to (480, 520).
		Assert.Equal(new Vector2(680f, 320f), Line(ray).points2[1]);
		g.Run("wait 1");
		Assert.True((Line(ray).points2[1] - new Vector2(480f, 520f)).magnitude < 1f);

		VectorcircleTD flat = go.AddComponent<VectorcircleTD>();
		Assert.All(Line(flat).points2, p => Assert.Equal(4f, (p - new Vector2(480f, 320f)).magnitude, 3));
		go.transform.position = new Vector3(0f, 0f, 10f);
		vectorcircle ring = go.AddComponent<vectorcircle>();
		go.AddComponent<vectrositytest>();
		go.AddComponent<LineRenderer>();
		SphereLinerenderer sphere = go.AddComponent<SphereLinerenderer>();
		// One frame passes so the added components can start before their lines are checked.
		g.Run("wait 0.03");
		ring.AdjustRadius(2f);
		Assert.All(Line(ring).points3, p => Assert.Equal(8f, (p - go.transform.position).magnitude, 3));
		go.AddComponent<vectorlinks>().DrawTheLine(new[] { Vector3.zero, Vector3.one });
		sphere.StartCoroutine(sphere.DrawTheCircle());
		Assert.DoesNotMatch("Error|Exception", g.Run("wait 3"));
		LineRenderer drawn = go.GetComponent<LineRenderer>();
		// m_Positions is read by reflection. Every point the coroutine drew must lie at
		// sphere.radius from the object.
		Assert.All((Vector3[])Field(drawn, "m_Positions").GetValue(drawn), p => Assert.Equal(sphere.radius, (p - go.transform.position).magnitude, 3));

		// Deactivating the object releases the lines, so the fields read null afterwards.
		go.SetActive(false);
		Assert.Null(Line(cross, "myLine1"));
		Assert.Null(Line(flat));
	}

	[Fact]
	public void RangeRingsCircleTheNationAtItsCruiseReach()
	{
		TestGame g = new TestGame();
		g.StartAsUsa(2);
		// Three Next clicks close the opening tutorial pages, which would otherwise hold the game.
		g.Run("wait 1", "click TutorialNext_", "click TutorialNext_", "click TutorialNext_");
		g.Run("tap USA_1", "wait 0.3", "click PressAttack_", "wait 0.5");
		ringadjuster rings = UnityEngine.Object.FindObjectOfType<ringadjuster>();
		Assert.True(rings.circles[0].enabled && rings.shadows[0].activeSelf);
		Assert.False(rings.circles[1].enabled);
		Assert.Same(rings.bluematerial, rings.circles[0].lineMat);   // a regular attack's rings
		Assert.True(Vector3.Dot(rings.transform.forward, -rings.transform.position.normalized) > 0.999f);
		// Each ring point must lie at the cruise reach from the ring's centre, to two decimals.
		Assert.All(Line(rings.circles[0]).points3, p => Assert.Equal(AISettings.REACH_CRUISE, (p - rings.transform.position).magnitude, 2));
	}

	[Fact]
	public void FogOfWarClearsAroundOwnNationsUnderAColliderOfAnotherLayer()
	{
		TestGame g = new TestGame();
		// The atmosphere collider exists before the game starts, so the fog must already see past
		// it when it first clears.
		new GameObject("Atmosphere").AddComponent<SphereCollider>().radius = 50.5f;
		g.StartAsUsa(2);
		Assert.Contains(TestGame.Find<WriteFogAlpha>("Nations").tex.GetPixels(), c => c.a == 1f);
	}

	[Fact]
	public void EffectsGrowFadeAndGoAndTheGlobesTurn()
	{
		TestGame g = new TestGame();
		GameObject flash = Drawn("flash", "_TintColor"), burn = Drawn("burn", "_Color"), stage = Drawn("stage", "_Color");
		sclaeanddestroy grow = flash.AddComponent<sclaeanddestroy>();
		grow.startscale = 1f;
		grow.endscale = 3f;
		grow.time = 1f;
		torrusdestroy torus = burn.AddComponent<torrusdestroy>();
		torus.startscale = torus.time = 1f;
		torus.endscale = 2f;
		torus.timebuffer = 0.1f;
		torus.endtimebuffer = 0.5f;
		Rocket_fadeintoNothingness fade = stage.AddComponent<Rocket_fadeintoNothingness>();
		fade.fadetime = 1f;
		fade.newMaterial = new Material();
		fade.exhausts = new ParticleSystem[0];
		fade.StartDetach(Vector3.up);
		GameObject planet = new GameObject("planet");
		planet.AddComponent<PlanetRotate>().speed = 10;
		GameObject tilted = new GameObject("tilted planet");
		tilted.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
		Vector3 axis = tilted.transform.up;
		tilted.AddComponent<PlanetRotate>().speed = 10;
		float camera = Camera.main.transform.eulerAngles.y;

		g.Run("wait 0.5");
		// The scale goes from 1 to 3 over 1 s, so it reads 2 at 0.5 s. In the same time the fade
		// is halfway, the planet at speed 10 has turned 5 degrees, and the camera's idle turn has
		// added 1 degree.
		Assert.Equal(2f, flash.transform.localScale.x, 1);
		Assert.Equal(0.5f, stage.renderer.material.color.a, 1);
		Assert.Equal(5f, planet.transform.eulerAngles.y, 1);
		Assert.Equal(camera + 1f, Camera.main.transform.eulerAngles.y, 1);   // the menu's idle rotation
		Assert.True(Vector3.Dot(axis, tilted.transform.up) > 0.9999f);   // it turns about its own axis
		g.Run("wait 0.4");
		Assert.Equal(0.17f, flash.renderer.material.GetColor("_TintColor").a, 1);
		Assert.Equal(0.67f, burn.renderer.material.GetColor("_Color").a, 1);
		g.Run("wait 0.3");
		// By 1.2 s the flash and the fading stage are gone. The burn ring outlives them because of
		// its end buffer and is gone by 1.8 s.
		Assert.False(flash || stage);
		Assert.True(burn);
		g.Run("wait 0.6");
		Assert.False(burn);

		// time stopped (time scale 0) holds the globe's idle and timed turns, which go on after
		NationRotations globe = Camera.main.GetComponent<NationRotations>();
		// Each pass first stops time for three host steps and then lets the turn finish. The first
		// pass tests the idle turn and the second a timed RotateTo.
		foreach (bool timed in new[] { false, true }) {
			if (timed) {
				globe.RotateTo(Alliance.Name.Brasil, 1f);
			}
			Time.timeScale = 0f;
			Host.Step(3);
			Time.timeScale = 1f;
			g.Run("wait 1.1");
			Assert.False((bool)Field(globe, "rotating").GetValue(globe));
			Assert.False(float.IsNaN(Camera.main.transform.position.x));
		}
	}

	[Fact]
	public void BarsAndVisualizerShowRocketsAndProgressAlongTheEasingCurves()
	{
		TestGame g = new TestGame();
		Progressbar bar = TestGame.Nation("USA_1").buildprogress;
		// a cruise missile, an upgraded IRBM in the making, two empty holders of four
		bar.UpdateRocketCount(1, 1, 0, 4, false, true, false, true, false, 1);
		Assert.Equal("normal-small build-m5 holder holder - - - -", Sprites(bar.rockets));
		// dual production builds the last two cruise missiles at once
		bar.UpdateDualRocketCount(3, 0, 0, 4, false, false, false, true, false, 0);
		Assert.Equal("normal-small build-small build-small holder - - - -", Sprites(bar.rockets));
		Visualizer visual = new GameObject("Visualizer").AddComponent<Visualizer>();
		visual.rockets = bar.rockets.Take(3).ToArray();
		visual.UpdateRocketCount(0, 0, 2, 2, false, false, true, false, true, 2);
		Assert.Equal("normal-m3 debuild-m3 -", Sprites(visual.rockets));

		ProgressbarMenu countdown = GameObject.Find("Do_NewFirstStrike_/Progress").GetComponent<ProgressbarMenu>();
		// The countdown runs for 1 s. Its bar is 15 wide at 0.5 s and hidden once the countdown is
		// over.
		countdown.DoCountown(1f);
		g.Run("wait 0.5");
		Assert.Equal(15f, countdown.front.dimensions.x, 0);
		g.Run("wait 0.6");
		Assert.False(countdown.front.renderer.enabled);

		// With t 0.25 of d 1 and change 10, the quad curve's first half gives 5·(0.5)² = 1.25. The
		// expo curve gives 5·2^(10·(0.5−1)) = 0.15625, and the linear curve gives 10·0.25 = 2.5.
		Assert.Equal(1.25f, Easingfunctions.QuadEaseInOut(0.25f, 0f, 10f, 1f), 3);
		Assert.Equal(0.15625f, Easingfunctions.ExpoEaseInOut(0.25f, 0f, 10f, 1f), 3);
		Assert.Equal(2.5f, Easingfunctions.Linear(0.25f, 0f, 10f, 1f), 3);
	}
}
