/*
 * The game's scene, as Unity would load it: the objects the scripts look up by name, tag and child
 * path, with their inspector links and values, and the prefabs they instantiate. Art is blank
 * (plain materials, empty sprites and sounds of the right length).
 *
 * The world is small: a globe of radius 50 with 11 alliances of two nations each (around the
 * point NationRotations.RotateTo turns the camera to for that alliance) and five neutral nations,
 * grouped into continents under "Nations". The globe's "selector" collider (layer 9) carries a
 * texture that paints each nation's area in the nation's own colour, so LookUpTextureColor finds
 * nations by colour; its texture coordinates are the engine stand-in's sphere mapping
 * (Physics.SphereDirection). Everything the user sees only through a UI camera (menus, HUD,
 * tutorial, the alert view) sits at the globe's centre, where no ray from outside can reach it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AI;

/// <summary>
/// Builds the scene in code, statically: Build (the game) and BuildLoader (the loader) are the
/// entry points, and every other member is a helper they reach. Each call makes new objects,
/// materials and textures, so each scene load gets its own set.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Nations sit at Dir * 50 and the earth is scaled to 100, the globe's diameter.
	/// Game.ScreenPoint calls a nation hidden when the selector ray hits more than 0.2 * 50 = 10
	/// units away from it.
	/// </summary>
	public const float GlobeRadius = 50f;
	/// <summary>
	/// The layer the selector collider is put on. Game.ScreenPoint raycasts with the mask 1
	/// &lt;&lt; 9 = 512, so only this collider can report the globe as being in the way.
	/// </summary>
	public const int SelectorLayer = 9;
	/// <summary>
	/// The layer given to every radial menu button, so those buttons can be told apart from the
	/// globe's layer.
	/// </summary>
	public const int RadialButtonLayer = 11;

	// nation colour map (selector), fog of war mask and burn marks
	const int SelectorWidth = 256, SelectorHeight = 128;
	/// <summary>
	/// The size of the fog-of-war mask. The burn-mark texture is made at the same size, 512 x 256 =
	/// 131072 pixels each.
	/// </summary>
	const int FogWidth = 512, FogHeight = 256;
	/// <summary>
	/// In NationTexture a pixel takes a nation's colour only if its direction is within 9° of that
	/// nation. The test compares dot products with cos 9°, about 0.9877.
	/// </summary>
	const float NationAreaDegrees = 9f;
	// the texture seam (u = 0/1) lies on the empty ocean between the USA and Australia
	static readonly Vector3 SelectorEuler = new Vector3(0f, -110f, 0f);

	#region World data

	/// <summary>
	/// Build-time record of one nation. WorldNations fills all of it except Nation, which Build
	/// fills from BuildNation before SetNeighbours reads it.
	/// </summary>
	class NationInfo
	{
		public string Name;
		public Alliance.Name Alliance;
		public string Continent;
		/// <summary>
		/// Degrees. Latitude is positive to the north, and longitude is measured as Dir turns it
		/// into a direction.
		/// </summary>
		public float Lat, Lon;
		/// <summary>
		/// Three counts, copied into Nation.rocketAmount. Game's state prints them as a/b/c.
		/// </summary>
		public int[] Rockets;
		/// <summary>
		/// The colour this nation's area gets in the selector texture. Its list index decides it,
		/// so it stays unique among the nations.
		/// </summary>
		public Color32 AreaColor;
		public Nation Nation;
		/// <summary>
		/// Unit direction from the centre, worked out once from Lat and Lon. Neighbour angles,
		/// texture painting and placement all use it.
		/// </summary>
		public Vector3 Dir;
	}

	/// <summary>
	/// One alliance's centre, look and capital. WorldNations derives two nations from each entry,
	/// Build places one city from each, and BuildAI builds one AI from each.
	/// </summary>
	class AllianceInfo
	{
		public Alliance.Name Name;
		public float Lat, Lon;
		public string Continent;
		public Color Color;
		/// <summary>
		/// The name of the city object made under "Cities". Population goes to city.population.
		/// </summary>
		public string City;
		public int Population;
	}

	// centre of each alliance: the point the camera faces after NationRotations.RotateTo(alliance)
	static readonly AllianceInfo[] Alliances = new AllianceInfo[] {
		new AllianceInfo { Name = Alliance.Name.USA, Lat = 36.8f, Lon = -8.3f, Continent = "01_Continent_NA", Color = new Color(0.2f, 0.4f, 1f), City = "Washington", Population = 6 },
		new AllianceInfo { Name = Alliance.Name.Brasil, Lat = -11.2f, Lon = 37f, Continent = "02_Continent_SA", Color = new Color(0.2f, 0.8f, 0.2f), City = "Brasilia", Population = 4 },
		new AllianceInfo { Name = Alliance.Name.WesternEurope, Lat = 42.6f, Lon = 91f, Continent = "03_Continent_EU", Color = new Color(0.4f, 0.8f, 1f), City = "Paris", Population = 11 },
		new AllianceInfo { Name = Alliance.Name.SouthAfrica, Lat = -25.2f, Lon = 111.8f, Continent = "04_Continent_AF", Color = new Color(1f, 0.6f, 0.2f), City = "Pretoria", Population = 3 },
		new AllianceInfo { Name = Alliance.Name.Russia, Lat = 55f, Lon = 152.2f, Continent = "03_Continent_EU", Color = new Color(1f, 0.2f, 0.2f), City = "Moscow", Population = 12 },
		new AllianceInfo { Name = Alliance.Name.IndiaPakistan, Lat = 19.2f, Lon = 165.4f, Continent = "05_Continent_AS", Color = new Color(1f, 0.8f, 0.4f), City = "Delhi", Population = 22 },
		new AllianceInfo { Name = Alliance.Name.China, Lat = 32.2f, Lon = -168.6f, Continent = "05_Continent_AS", Color = new Color(1f, 1f, 0.2f), City = "Beijing", Population = 20 },
		new AllianceInfo { Name = Alliance.Name.NorthKorea, Lat = 37.2f, Lon = -145.6f, Continent = "05_Continent_AS", Color = new Color(0.8f, 0.2f, 0.8f), City = "Pyongyang", Population = 3 },
		new AllianceInfo { Name = Alliance.Name.Australia, Lat = -26.4f, Lon = -137.6f, Continent = "07_Continent_OZ", Color = new Color(0.2f, 0.8f, 0.8f), City = "Canberra", Population = 1 },
		new AllianceInfo { Name = Alliance.Name.Israel, Lat = 33.9f, Lon = 124.3f, Continent = "06_Continent_ME", Color = new Color(0.6f, 0.6f, 1f), City = "Jerusalem", Population = 1 },
		new AllianceInfo { Name = Alliance.Name.Iran, Lat = 32.2f, Lon = 142.5f, Continent = "06_Continent_ME", Color = new Color(0.4f, 0.6f, 0.2f), City = "Tehran", Population = 8 },
	};

	// neutral nations: name, continent, latitude, longitude
	static readonly object[][] Neutrals = new object[][] {
		new object[] { "Canada", "01_Continent_NA", 56f, -16f },
		new object[] { "Argentina", "02_Continent_SA", -30f, 28f },
		new object[] { "Nigeria", "04_Continent_AF", -5f, 100f },
		new object[] { "Mongolia", "05_Continent_AS", 48f, 178f },
		new object[] { "NewZealand", "07_Continent_OZ", -40f, -126f },
	};

	// nations farther apart than this are neighbours only over a sea bridge
	const float NeighbourDegrees = 26f;
	/// <summary>
	/// Pairs of nation names that become neighbours over the sea, in both directions. Each name
	/// must match one made by WorldNations (alliance + "_1"/"_2", or a neutral's name), or the
	/// byName lookup in SetNeighbours throws KeyNotFoundException.
	/// </summary>
	static readonly string[][] SeaBridges = new string[][] {
		new string[] { "USA_2", "Brasil_1" },
		new string[] { "Canada", "WesternEurope_1" },
		new string[] { "WesternEurope_2", "Nigeria" },
		new string[] { "NorthKorea_2", "Australia_1" },
	};

	/// <summary>
	/// The world's 27 nations in a fixed order: each alliance's "_1" and "_2" in the order of
	/// Alliances, then the five neutrals. The list index is used again by the colour and by
	/// LookUpTextureColor.allnationGOs. For example, USA's centre (36.8, -8.3) gives USA_1 at
	/// (39.8, -13.3) and USA_2 at (33.8, -3.3).
	/// </summary>
	static List<NationInfo> WorldNations()
	{
		List<NationInfo> list = new List<NationInfo>();
		foreach (AllianceInfo a in Alliances) {
			// Only the "_1" nation of each alliance starts with a rocket, one in the first slot.
			// "_2" nations and neutrals start with none.
			list.Add(new NationInfo { Name = a.Name + "_1", Alliance = a.Name, Continent = a.Continent, Lat = a.Lat + 3f, Lon = a.Lon - 5f, Rockets = new int[] { 1, 0, 0 } });
			list.Add(new NationInfo { Name = a.Name + "_2", Alliance = a.Name, Continent = a.Continent, Lat = a.Lat - 3f, Lon = a.Lon + 5f, Rockets = new int[] { 0, 0, 0 } });
		}
		foreach (object[] n in Neutrals) {
			// The boxed entries are unboxed with the casts written here. Latitude and longitude
			// must therefore be float literals in Neutrals, or the cast throws
			// InvalidCastException.
			list.Add(new NationInfo { Name = (string)n[0], Alliance = Alliance.Name.neutral, Continent = (string)n[1], Lat = (float)n[2], Lon = (float)n[3], Rockets = new int[] { 0, 0, 0 } });
		}
		// Runs after both loops so every nation, neutrals included, gets a direction and an area
		// colour.
		for (int i = 0; i < list.Count; i++) {
			list[i].Dir = Dir(list[i].Lat, list[i].Lon);
			// a colour of its own for each nation's area (bytes, so it survives Color <-> Color32)
			list[i].AreaColor = new Color32((byte)(8 * (i + 1)), (byte)(250 - 5 * i), (byte)(60 + 3 * i), 255);
		}
		return list;
	}

	/// <summary>Unit direction from the globe's centre for a latitude/longitude in degrees.</summary>
	static Vector3 Dir(float lat, float lon)
	{
		// Latitude 0, longitude 0 gives (0, 0, -1), the side facing the camera's start point at z
		// = -300. Longitude 90 gives (1, 0, 0), and latitude 90 gives straight up.
		float la = lat * Mathf.Deg2Rad, lo = lon * Mathf.Deg2Rad;
		return new Vector3(Mathf.Cos(la) * Mathf.Sin(lo), Mathf.Sin(la), -Mathf.Cos(la) * Mathf.Cos(lo));
	}

	#endregion

	#region Building helpers

	/// <summary>
	/// With a parent, the local position, rotation and scale are reset after parenting. The child
	/// then sits at its parent's origin with its orientation, rather than keeping the world pose it
	/// had when created. Without a parent the object stays at the scene root as created.
	/// </summary>
	static GameObject Obj(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}
		return go;
	}

	/// <summary>
	/// The position is set after Obj's reset, so it is relative to the parent, or world space for a
	/// root object.
	/// </summary>
	static GameObject Obj(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// A blank material with only a name and main colour. Most effects and visuals are told apart
	/// only by these two.
	/// </summary>
	static Material Mat(string name, Color color)
	{
		Material m = new Material();
		m.name = name;
		m.color = color;
		return m;
	}

	/// <summary>
	/// Adds the renderer and sets its material and enabled flag in one place. Callers that pass
	/// false start hidden until game code enables the renderer.
	/// </summary>
	static Renderer Rend(GameObject go, Material material, bool enabled = true)
	{
		Renderer r = go.AddComponent<Renderer>();
		r.sharedMaterial = material;
		r.enabled = enabled;
		return r;
	}

	// tk2d sprites and texts draw nothing in the stand-in: their renderers only carry the enabled flag
	static readonly Material SpriteMaterial = null;

	/// <summary>
	/// With spriteName null, spriteId keeps the value the component starts with. Otherwise the id
	/// is looked up by name on the sprite itself.
	/// </summary>
	static tk2dSprite Sprite(Transform parent, string name, string spriteName, bool visible = true)
	{
		GameObject go = Obj(name, parent);
		tk2dSprite s = go.AddComponent<tk2dSprite>();
		Rend(go, SpriteMaterial, visible);
		if (spriteName != null) {
			s.spriteId = s.GetSpriteIdByName(spriteName);
		}
		return s;
	}

	/// <summary>
	/// Like Sprite, but also sets the sliced sprite's dimensions. Both progress bars use it for
	/// their back and front with the same size.
	/// </summary>
	static tk2dSlicedSprite Sliced(Transform parent, string name, string spriteName, Vector2 dimensions)
	{
		GameObject go = Obj(name, parent);
		tk2dSlicedSprite s = go.AddComponent<tk2dSlicedSprite>();
		Rend(go, SpriteMaterial);
		s.spriteId = s.GetSpriteIdByName(spriteName);
		s.dimensions = dimensions;
		return s;
	}

	/// <summary>
	/// Scene's own builder of a text child. It is unrelated to Game.Text, which only reads a text
	/// mesh.
	/// </summary>
	static tk2dTextMesh Text(Transform parent, string name, string text)
	{
		GameObject go = Obj(name, parent);
		tk2dTextMesh t = go.AddComponent<tk2dTextMesh>();
		t.text = text;
		Rend(go, SpriteMaterial);
		return t;
	}

	/// <summary>
	/// Each button gets a child "Sprite" named after the button without trailing underscores;
	/// "Do_SwipeL_" shows "Do_SwipeL". The item is added to wired when a list is given. That list
	/// later becomes a wiredButtons array of Menuswitcher, radialmaster or Player.
	/// </summary>
	static tk2dUIItem Button(Transform parent, string name, List<tk2dUIItem> wired)
	{
		GameObject go = Obj(name, parent);
		tk2dUIItem item = go.AddComponent<tk2dUIItem>();
		Sprite(go.transform, "Sprite", name.TrimEnd('_'));
		if (wired != null) {
			wired.Add(item);
		}
		return item;
	}

	/// <summary>
	/// A silent clip: only name and length are set. Whatever waits on a sound's end waits for that
	/// length.
	/// </summary>
	static AudioClip Clip(string name, float length)
	{
		AudioClip c = new AudioClip();
		c.name = name;
		c.length = length;
		return c;
	}

	/// <summary>
	/// One Animation with a clip of the given length for each name. The first name becomes the
	/// default clip; the finger's default is "nothing".
	/// </summary>
	static Animation Anim(GameObject go, float length, params string[] clips)
	{
		Animation a = go.AddComponent<Animation>();
		foreach (string name in clips) {
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			clip.length = length;
			a.AddClip(clip, name);
			if (a.clip == null) {
				a.clip = clip;
			}
		}
		return a;
	}

	/// <summary>
	/// Fills width * height pixels with one colour. For the fog mask that is 512 * 256 = 131072
	/// entries.
	/// </summary>
	static Texture2D Filled(int width, int height, Color color)
	{
		Texture2D t = new Texture2D(width, height);
		Color[] pixels = new Color[width * height];
		for (int i = 0; i < pixels.Length; i++) {
			pixels[i] = color;
		}
		t.SetPixels(pixels);
		t.Apply();
		return t;
	}

	/// <summary>
	/// A new texture of the same size, set from the source's current pixels. The writers get the
	/// first texture as tex and this one as originaltexture.
	/// </summary>
	static Texture2D Copy(Texture2D source)
	{
		Texture2D t = new Texture2D(source.width, source.height);
		t.SetPixels(source.GetPixels());
		t.Apply();
		return t;
	}

	#endregion

	#region Prefabs

	/// <summary>
	/// Templates the scene's scripts instantiate. BuildPrefabs fills each field and passes every
	/// object to Host.MakePrefab.
	/// </summary>
	class Prefabs
	{
		public GameObject[] BasicRockets, AdvancedRockets, DummyRockets;
		public GameObject Interceptor, AdvancedInterceptor;
		public GameObject Tsar, StealthBomber;
		public GameObject Rings, Expander, WarningParticle;
		public GameObject Explosion, BurnMark, StartSmoke, FallExplosion, BomberNuke;
		public GameObject CreditText, CreditTextWhite;
	}

	// an effect that grows, fades its "_TintColor" and destroys itself (sclaeanddestroy)
	static GameObject Effect(string name, float startScale, float endScale, float time, Color tint)
	{
		GameObject go = Obj(name, null);
		Material m = Mat(name, tint);
		m.SetColor("_TintColor", tint);
		Rend(go, m);
		// The grow-and-fade behaviour named in the comment above. It starts with timebuffer 0, so
		// there is no delay before it begins.
		sclaeanddestroy s = go.AddComponent<sclaeanddestroy>();
		s.startscale = startScale;
		s.endscale = endScale;
		s.time = time;
		s.timebuffer = 0f;
		return go;
	}

	/// <summary>
	/// A fading part for a rocket's stage or cap. It has its own white material, fades from time 0
	/// over one second to the grey spent material, and has an empty exhaust array rather than null.
	/// </summary>
	static Rocket_fadeintoNothingness Fader(GameObject go, Material spent)
	{
		Rend(go, Mat(go.name, Color.white));
		Rocket_fadeintoNothingness f = go.AddComponent<Rocket_fadeintoNothingness>();
		f.fadestart = 0f;
		f.fadetime = 1f;
		f.newMaterial = spent;
		f.exhausts = new ParticleSystem[0];
		return f;
	}

	/// <summary>
	/// A missile: root (the weapon script; tag "rocket" for attack rockets) / "GameObject" (the
	/// MIRV parent) / "nuke" (the model, scaled in flight) / "Target" (what an interceptor aims at
	/// and the player taps, tag "rotarg"). Stages drop off in flight; a MIRV opens near the target.
	/// </summary>
	static GameObject MissilePrefab(string name, Type script, float speed, int stages, bool mirv, Prefabs p, Color color)
	{
		GameObject root = Obj(name, null);
		// script must be a type deriving from NRocket, or this cast throws InvalidCastException.
		// Callers pass Rocket, RocketDummy or TSAR.
		NRocket r = (NRocket)root.AddComponent(script);
		// Only weapons whose script is a Rocket get the "rocket" tag. RocketDummy intro rockets
		// are built without it.
		if (r is Rocket) {
			root.tag = "rocket";
		}
		GameObject parent = Obj("GameObject", root.transform);
		GameObject nuke = Obj("nuke", parent.transform);
		GameObject target = Obj("Target", nuke.transform, new Vector3(0f, 0f, 0f));
		target.tag = "rotarg";
		// The tap and intercept target starts with a disabled collider of radius 2 and a hidden
		// red renderer.
		SphereCollider targetCollider = target.AddComponent<SphereCollider>();
		targetCollider.radius = 2f;
		targetCollider.enabled = false;
		Rend(target, Mat("target", Color.red), false);

		GameObject trajectory = Obj("Trajectory", root.transform);
		LineRenderer line = trajectory.AddComponent<LineRenderer>();
		line.sharedMaterial = Mat("trajectory", Color.yellow);

		r.speed = speed;
		r.rockettrans = nuke.transform;
		r.rocket = Rend(nuke, Mat(name, color));
		r.trajectory = line;
		r.launchpad = root.transform;
		r.explosion = p.Explosion;
		r.groundburn = p.BurnMark;
		r.startsmoke = p.StartSmoke;
		r.dummysphere = null;
		r.miniparent = parent;
		r.InterceptTargetGO = target;

		// One spent material shared by every fader of this missile.
		Material spent = Mat("spent stage", Color.gray);
		r.nrofstages = stages;
		r.stages = new GameObject[stages];
		r.faders = new Rocket_fadeintoNothingness[stages];
		// Stage i sits at z = -1 - i behind the model; an ICBM's two stages are at -1 and -2. With
		// stages 0 (cruise) the arrays are empty, not null.
		for (int i = 0; i < stages; i++) {
			GameObject stage = Obj("Stage" + (i + 1), nuke.transform, new Vector3(0f, 0f, -1f - i));
			r.stages[i] = stage;
			r.faders[i] = Fader(stage, spent);
		}

		r.finalopen = mirv;
		r.openanim = false;
		// A MIRV gets a top and bottom cap at z = +1 and -1, and three mini warheads on a circle
		// of radius 1.5, 120° apart. For example: (1.5, 0), (-0.75, 1.3), (-0.75, -1.3).
		if (mirv) {
			r.topnbottom = new GameObject[2];
			r.topnbottomfaders = new Rocket_fadeintoNothingness[2];
			string[] caps = { "Top", "Bottom" };
			for (int i = 0; i < 2; i++) {
				GameObject cap = Obj(caps[i], nuke.transform, new Vector3(0f, 0f, i == 0 ? 1f : -1f));
				r.topnbottom[i] = cap;
				r.topnbottomfaders[i] = Fader(cap, spent);
			}
			r.minirockets = new GameObject[3];
			for (int i = 0; i < 3; i++) {
				float a = i * 2f * Mathf.PI / 3f;
				GameObject mini = Obj("Mini" + (i + 1), parent.transform, new Vector3(Mathf.Cos(a) * 1.5f, Mathf.Sin(a) * 1.5f, 0f));
				Rend(mini, Mat("mini", color));
				r.minirockets[i] = mini;
			}
		}
		else {
			// Non-MIRV missiles get empty arrays, so these fields are never null.
			r.topnbottom = new GameObject[0];
			r.topnbottomfaders = new Rocket_fadeintoNothingness[0];
			r.minirockets = new GameObject[0];
		}
		return root;
	}

	/// <summary>
	/// An interceptor has no stages, caps or target, only a model, trajectory and explosion. Its
	/// explosionradius is 5.
	/// </summary>
	static GameObject InterceptorPrefab(string name, float speed, Prefabs p)
	{
		GameObject root = Obj(name, null);
		Rocket_Intercept r = root.AddComponent<Rocket_Intercept>();
		GameObject model = Obj("nuke", root.transform);
		GameObject trajectory = Obj("Trajectory", root.transform);
		r.speed = speed;
		r.rockettrans = model.transform;
		r.rocket = Rend(model, Mat(name, Color.white));
		r.trajectory = trajectory.AddComponent<LineRenderer>();
		r.launchpad = root.transform;
		r.explosion = p.Explosion;
		r.explosionradius = 5f;
		return root;
	}

	/// <summary>
	/// The root turns about the globe's centre. The bomber child is 56 units out on the root's
	/// local z axis (radius 50 + 6).
	/// </summary>
	static GameObject StealthBomberPrefab(Prefabs p)
	{
		GameObject root = Obj("StealthBomber", null);
		StealthBomber sb = root.AddComponent<StealthBomber>();
		// the root turns about the globe's centre; the bomber flies above the surface
		GameObject bomber = Obj("Bomber", root.transform, new Vector3(0f, 0f, GlobeRadius + 6f));
		GameObject model = Obj("Model", bomber.transform);
		GameObject hull = Obj("Hull", model.transform);
		// Only the hull carries the "air" tag. The target beside it carries "rotarg" like a
		// missile's.
		hull.tag = "air";
		GameObject target = Obj("Target", model.transform);
		target.tag = "rotarg";
		SphereCollider targetCollider = target.AddComponent<SphereCollider>();
		targetCollider.radius = 2f;
		targetCollider.enabled = false;
		Rend(target, Mat("target", Color.red), false);

		sb.thebomber = bomber.transform;
		sb.bombermodel = model;
		sb.bombrenderer = Rend(model, Mat("stealth bomber", Color.black));
		// Three clips, "bomb", "fly" and "land", each 1.5 s. Index 1, "fly", is the Animation's
		// default clip.
		sb.bomberanims = new AnimationClip[3];
		string[] clips = { "bomb", "fly", "land" };
		for (int i = 0; i < 3; i++) {
			AnimationClip clip = new AnimationClip();
			clip.name = clips[i];
			clip.length = 1.5f;
			sb.bomberanims[i] = clip;
		}
		sb.bomberanim = model.AddComponent<Animation>();
		sb.bomberanim.clip = sb.bomberanims[1];
		sb.bombermaterials = new Material[] { sb.bombrenderer.sharedMaterial };
		// Two trails at x = -1 and +1 behind the model, each two seconds long. Their colours come
		// from the player, enemy and decloak pairs set below.
		sb.bombertrails = new TrailRenderer[2];
		for (int i = 0; i < 2; i++) {
			GameObject trail = Obj("Trail" + (i + 1), model.transform, new Vector3(i == 0 ? -1f : 1f, 0f, -1f));
			sb.bombertrails[i] = trail.AddComponent<TrailRenderer>();
			sb.bombertrails[i].time = 2f;
		}
		sb.playertrails = new Color[] { Color.cyan, Color.blue };
		sb.enemytrails = new Color[] { Color.red, Color.yellow };
		sb.decloacktrail = new Color[] { Color.white, Color.gray };
		sb.playercolor = Color.cyan;
		sb.enemycolor = Color.red;
		sb.decloackcolor = Color.white;
		sb.nukeprefab = p.BomberNuke;
		sb.groundburn = p.BurnMark;
		sb.InterceptTargetGO = target;
		return root;
	}

	/// <summary>
	/// The reach circles shown around a nation: four vectorcircles with the orange material, all
	/// disabled. There is also a hidden, inactive shadow object for each circle.
	/// </summary>
	static GameObject RingsPrefab()
	{
		GameObject root = Obj("Rings", null);
		ringadjuster ra = root.AddComponent<ringadjuster>();
		ra.bluematerial = Mat("rings blue", Color.blue);
		ra.orangematerial = Mat("rings orange", new Color(1f, 0.5f, 0f));
		// An empty array rather than null: this prefab has no sphere lines.
		ra.thelines = new SphereLinerenderer[0];
		// cruise, IRBM, ICBM and upgraded ICBM reach (AISettings.REACH_*, 98 for the upgrade)
		float[] reach = { AISettings.REACH_CRUISE, AISettings.REACH_IRBM, AISettings.REACH_ICBM, 98f };
		ra.circles = new vectorcircle[4];
		ra.shadows = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			GameObject ring = Obj("Ring" + (i + 1), root.transform);
			vectorcircle c = ring.AddComponent<vectorcircle>();
			c.lineradius = reach[i];
			c.lineMat = ra.orangematerial;
			c.enabled = false;
			ra.circles[i] = c;
			GameObject shadow = Obj("Shadow" + (i + 1), root.transform);
			Rend(shadow, Mat("ring shadow", new Color(0f, 0f, 0f, 0.3f)), false);
			shadow.SetActive(false);
			ra.shadows[i] = shadow;
		}
		return root;
	}

	/// <summary>
	/// A credit line template whose text lives in its child "TM_Text1".
	/// </summary>
	static GameObject CreditTextPrefab(string name)
	{
		GameObject root = Obj(name, null);
		Text(root.transform, "TM_Text1", string.Empty);
		return root;
	}

	/// <summary>
	/// Order matters here. Explosion, BurnMark, StartSmoke and FallExplosion must exist before the
	/// missiles and the Tsar, because MissilePrefab copies p.Explosion, p.BurnMark and p.StartSmoke
	/// at build time. BomberNuke must exist before the stealth bomber.
	/// </summary>
	static Prefabs BuildPrefabs()
	{
		Prefabs p = new Prefabs();
		p.Explosion = Effect("Explosion", 0.5f, 6f, 1.2f, new Color(1f, 0.6f, 0.2f, 1f));
		p.FallExplosion = Effect("FallExplosion", 0.3f, 3f, 0.8f, new Color(1f, 0.6f, 0.2f, 1f));
		p.BomberNuke = Effect("BomberNuke", 0.5f, 8f, 1.5f, new Color(1f, 1f, 0.6f, 1f));
		p.StartSmoke = Effect("StartSmoke", 0.3f, 2f, 1f, new Color(0.8f, 0.8f, 0.8f, 1f));
		p.WarningParticle = Effect("WarningParticle", 1f, 4f, 1f, new Color(1f, 0f, 0f, 1f));

		// burn mark: fades in, grows, stays a while, fades out (torrusdestroy)
		p.BurnMark = Obj("BurnMark", null);
		Rend(p.BurnMark, Mat("burn mark", new Color(0.1f, 0.05f, 0f, 1f)));
		torrusdestroy burn = p.BurnMark.AddComponent<torrusdestroy>();
		burn.startscale = 1f;
		burn.endscale = 3f;
		burn.time = 2f;
		burn.timebuffer = 0.05f;
		burn.endtimebuffer = 30f;

		p.Expander = Obj("Expander", null);
		Rend(p.Expander, Mat("expander", Color.white));
		p.Expander.AddComponent<ExpandSetup>();

		p.Rings = RingsPrefab();

		// Greys of falling brightness tell the three missile classes apart. The basic, upgraded
		// and intro sets each hold cruise, IRBM and ICBM in that order, so one index picks the
		// same class in every set.
		Color cruise = new Color(0.9f, 0.9f, 0.9f), irbm = new Color(0.7f, 0.7f, 0.7f), icbm = new Color(0.5f, 0.5f, 0.5f);
		p.BasicRockets = new GameObject[] {
			MissilePrefab("Cruise", typeof(Rocket), 0.25f, 0, false, p, cruise),
			MissilePrefab("IRBM", typeof(Rocket), 0.2f, 1, false, p, irbm),
			MissilePrefab("ICBM", typeof(Rocket), 0.15f, 2, false, p, icbm),
		};
		p.AdvancedRockets = new GameObject[] {
			MissilePrefab("CruiseUpgraded", typeof(Rocket), 0.3f, 0, false, p, cruise),
			MissilePrefab("IRBMUpgraded", typeof(Rocket), 0.22f, 1, false, p, irbm),
			MissilePrefab("ICBMUpgraded", typeof(Rocket), 0.17f, 2, true, p, icbm),
		};
		// The intro rockets mirror the basic set with the RocketDummy script. Their ICBM is a MIRV
		// like the upgraded one.
		p.DummyRockets = new GameObject[] {
			MissilePrefab("IntroCruise", typeof(RocketDummy), 0.25f, 0, false, p, cruise),
			MissilePrefab("IntroIRBM", typeof(RocketDummy), 0.2f, 1, false, p, irbm),
			MissilePrefab("IntroICBM", typeof(RocketDummy), 0.15f, 2, true, p, icbm),
		};
		p.Interceptor = InterceptorPrefab("Interceptor", 0.5f, p);
		p.AdvancedInterceptor = InterceptorPrefab("InterceptorUpgraded", 0.7f, p);

		// A red two-stage missile with TSAR as its script. Its model is found again by the path
		// "GameObject/nuke", which MissilePrefab creates.
		p.Tsar = MissilePrefab("TSAR", typeof(TSAR), 0.1f, 2, false, p, Color.red);
		TSAR tsar = p.Tsar.GetComponent<TSAR>();
		tsar.fallexplo = p.FallExplosion;
		tsar.falloffs = new GameObject[5];
		Transform tsarModel = p.Tsar.transform.Find("GameObject/nuke");
		// Five falloff parts along the model, at z = 0, 0.5, 1, 1.5 and 2.
		for (int i = 0; i < 5; i++) {
			GameObject part = Obj("Falloff" + (i + 1), tsarModel, new Vector3(0f, 0.5f, 0.5f * i));
			Rend(part, Mat("tsar part", Color.red));
			tsar.falloffs[i] = part;
		}

		p.StealthBomber = StealthBomberPrefab(p);
		p.CreditText = CreditTextPrefab("CreditText");
		p.CreditTextWhite = CreditTextPrefab("CreditTextWhite");

		// Every template is made a prefab once here; Effect, MissilePrefab and the others do not
		// call MakePrefab themselves.
		foreach (GameObject go in new GameObject[] { p.Explosion, p.FallExplosion, p.BomberNuke, p.StartSmoke, p.WarningParticle,
			p.BurnMark, p.Expander, p.Rings, p.Interceptor, p.AdvancedInterceptor, p.Tsar, p.StealthBomber, p.CreditText, p.CreditTextWhite }) {
			Host.MakePrefab(go);
		}
		foreach (GameObject[] set in new GameObject[][] { p.BasicRockets, p.AdvancedRockets, p.DummyRockets }) {
			foreach (GameObject go in set) {
				Host.MakePrefab(go);
			}
		}

		// The alert views are registered with the host by name, each from the object MakePrefab
		// returns, rather than kept in Prefabs.
		Host.RegisterResource("AlertView", Host.MakePrefab(AlertViewPrefab("AlertView")));
		Host.RegisterResource("AlertViewMobile", Host.MakePrefab(AlertViewPrefab("AlertViewMobile")));
		return p;
	}

	static GameObject AlertViewPrefab(string name)
	{
		GameObject root = Obj(name, null);
		AlertView view = root.AddComponent<AlertView>();
		Sprite(root.transform, "Background", "alert_background");
		view.headlineText = Text(root.transform, "Headline", string.Empty);
		view.messageText = Text(root.transform, "Message", string.Empty);
		tk2dUIItem button = Button(root.transform, "AlertViewButton_", null);
		view.button = button;
		view.buttonText = Text(button.transform, "ButtonText", string.Empty);
		GameObject picture = Obj("Picture", root.transform);
		view.picture = Rend(picture, Mat("alert picture", Color.white), false);
		return root;
	}

	#endregion

	#region Scene

	/// <summary>The OBB loader's scene: one object with its script.</summary>
	public static void BuildLoader()
	{
		// The loader scene is only this object. Its FetchOBB loads "scene_0", which Game.Start
		// registers as Build.
		Obj("Loader", null).AddComponent<Loader.FetchOBB>();
	}

	/// <summary>Creates the whole scene (for Host.LoadScene).</summary>
	public static void Build()
	{
		// The prefabs are built first because BuildNation, BuildUiCamera and the builder's weapon
		// list all take them. The world list is built before any nation object.
		Prefabs prefabs = BuildPrefabs();
		List<NationInfo> world = WorldNations();

		// --- app shell, sound, game controllers (created first: their Awake/Start come first) ---
		GameObject shellGO = Obj("Shell", null);
		Shell shell = shellGO.AddComponent<Shell>();
		// The Shell object also carries ShareButtons, so a message sent to "Shell" reaches its
		// PostToFacebook and PostToTwitter.
		shellGO.AddComponent<ShareButtons>();

		SoundMachine sm = BuildSoundMachine();

		GameObject aiGameGO = Obj("AIGame", null);
		AIGame aiGame = aiGameGO.AddComponent<AIGame>();

		GameObject unlockGO = Obj("UnlockManager", null);
		UnlockManager unlock = unlockGO.AddComponent<UnlockManager>();
		// The AI game is linked to the unlock manager before any nation or AI exists.
		aiGame.unlocker = unlock;

		Obj("GameOver", null).AddComponent<GameOver>();

		// --- main camera: orbit (in game), rotations and swipes (menus) ---
		GameObject camGO = Obj("Main Camera", null, new Vector3(0f, 0f, -300f));
		// The tag lets Camera.main, which Game uses for tapping and state, find this camera.
		camGO.tag = "MainCamera";
		Camera cam = camGO.AddComponent<Camera>();
		// The camera starts 300 units from the centre on the -z axis, with a narrow field of view
		// and a far plane well beyond the globe.
		cam.fieldOfView = 25f;
		cam.farClipPlane = 2000f;
		camGO.AddComponent<TBOrbitMod>();
		SwipeRecognizer swiper = camGO.AddComponent<SwipeRecognizer>();
		NationRotations rotations = camGO.AddComponent<NationRotations>();
		// The rotation script gets the recognizer on its own object. Its distance of 300 matches
		// the camera's starting distance.
		rotations.swiper = swiper;
		rotations.distance = 300f;
		rotations.idlerotate = true;

		// --- the player ---
		GameObject playerGO = Obj("Player1Control", null);
		Player player = playerGO.AddComponent<Player>();
		player.sm = sm;
		player.playermats = Mat("player", Color.cyan);
		BuildFinger(player);

		// --- nations, continents, fog of war ---
		Material neutralNormal = Mat("neutral normal", new Color(0.6f, 0.6f, 0.6f));
		Material neutralHit = Mat("neutral hit", new Color(0.3f, 0.3f, 0.3f));
		Material neutralBusy = Mat("neutral busy", new Color(0.8f, 0.8f, 0.8f));
		Material selectHighlight = Mat("highlight", new Color(1f, 1f, 1f, 0.6f));
		Material destroyedHighlight = Mat("destroyed", new Color(0.2f, 0f, 0f, 0.8f));

		GameObject nationsGO = Obj("Nations", null);
		WriteFogAlpha fog = nationsGO.AddComponent<WriteFogAlpha>();

		// Created before the nations because each RocketBase gets this transform as introrock. Its
		// IntroRocketLauncher is added later, once the selector lookup exists.
		GameObject introGO = Obj("Introrocketlauncher", null);
		Dictionary<string, Transform> continents = new Dictionary<string, Transform>();
		// Continent parents are made on first use, in world order: NA, SA, EU, AF, AS, OZ, ME. The
		// neutrals only join existing ones.
		foreach (NationInfo info in world) {
			Transform continent;
			if (!continents.TryGetValue(info.Continent, out continent)) {
				continent = Obj(info.Continent, nationsGO.transform).transform;
				continents[info.Continent] = continent;
			}
			info.Nation = BuildNation(info, continent, prefabs, introGO.transform,
				new Material[] { neutralNormal, neutralHit, selectHighlight, neutralBusy, destroyedHighlight });
		}
		// Runs only after the loop, because it reads every NationInfo.Nation.
		SetNeighbours(world);

		GameObject fogGO = Obj("FogOfWar", null);
		// Scaled to 101, just over the globe's diameter of 100, so the fog shell surrounds the
		// earth.
		fogGO.transform.localScale = Vector3.one * (GlobeRadius * 2f + 1f);
		Texture2D fogMask = Filled(FogWidth, FogHeight, new Color(0f, 0f, 0f, 0f));
		Material fogMat = Mat("fog of war", new Color(0f, 0f, 0f, 1f));
		fogMat.mainTexture = Filled(4, 4, Color.black);
		fogMat.SetTexture("_PathMask", fogMask);
		// The fog renderer starts disabled. Game's state reports "fog of war: shown" only once it
		// is enabled. Player.fogofwarmesh is the same renderer.
		fog.therenderer = Rend(fogGO, fogMat, false);
		fog.tex = fogMask;
		fog.originaltexture = Copy(fogMask);
		fog.sm = sm;
		player.fogofwarmesh = fog.therenderer;

		// --- the globe: coordinates (selector colours, burn marks) and the visible earth ---
		GameObject coordsGO = Obj("CoordinatesGlobe", null);
		coordsGO.tag = "cdg";
		LookUpTextureColor look = coordsGO.AddComponent<LookUpTextureColor>();
		look.countrycolors = new Color32[world.Count];
		// Filled in world order, so index i is the nation painted with world[i].AreaColor.
		look.allnationGOs = new GameObject[world.Count];
		for (int i = 0; i < world.Count; i++) {
			look.allnationGOs[i] = world[i].Nation.gameObject;
		}
		WriteTextureColor burnWriter = coordsGO.AddComponent<WriteTextureColor>();
		GameObject selectorGO = Obj("Selector", coordsGO.transform);
		// NationTexture is given the world rotation that results here. Since coordsGO is a root
		// with no rotation, that equals this local rotation, and the painted colours line up with
		// where the rotated collider's texture coordinates fall.
		selectorGO.transform.localRotation = Quaternion.Euler(SelectorEuler);
		selectorGO.tag = "selector";
		selectorGO.layer = SelectorLayer;
		MeshCollider selectorCollider = selectorGO.AddComponent<MeshCollider>();
		// A sphere of the globe's radius. Taps and Game.ScreenPoint's ray hit it.
		selectorCollider.radius = GlobeRadius;
		Material selectorMat = Mat("nation colours", Color.white);
		selectorMat.mainTexture = NationTexture(world, selectorGO.transform.rotation);
		// The colour map is never drawn; only its texture is read.
		Rend(selectorGO, selectorMat, false);
		look.tex = (Texture2D)selectorMat.mainTexture;
		GameObject burnGO = Obj("BurnMarks", coordsGO.transform);
		// Given the same rotation as the selector, so burn-mark texture coordinates match the
		// selector's.
		burnGO.transform.localRotation = Quaternion.Euler(SelectorEuler);
		// Transparent dark brown, sized like the fog mask, with an untouched copy kept as
		// originaltexture.
		Texture2D burnTex = Filled(FogWidth, FogHeight, new Color(0.1f, 0.05f, 0f, 0f));
		Material burnMat = Mat("burn marks", Color.white);
		burnMat.mainTexture = burnTex;
		burnWriter.therenderer = Rend(burnGO, burnMat);
		burnWriter.tex = burnTex;
		burnWriter.originaltexture = Copy(burnTex);
		player.colorLook = look;

		GameObject earthGO = Obj("finalglobe", null);
		earthGO.tag = "fng";
		// Scale 100, the globe's diameter. This is the visible earth; the selector collider
		// handles hits.
		earthGO.transform.localScale = Vector3.one * (GlobeRadius * 2f);
		Rend(earthGO, Mat("earth", new Color(0.1f, 0.3f, 0.6f)));

		// --- cities ---
		GameObject citiesGO = Obj("Cities", null);
		citiesGO.tag = "ctm";
		citymanager cities = citiesGO.AddComponent<citymanager>();
		List<city> cityList = new List<city>();
		// One city for each alliance, 2° north and 4° west of its centre. Washington, for example,
		// sits at (38.8, -12.3), turned so its up points away from the centre.
		foreach (AllianceInfo a in Alliances) {
			GameObject cityGO = Obj(a.City, citiesGO.transform);
			Vector3 d = Dir(a.Lat + 2f, a.Lon - 4f);
			cityGO.transform.position = d * GlobeRadius;
			cityGO.transform.rotation = Quaternion.FromToRotation(Vector3.up, d);
			city c = cityGO.AddComponent<city>();
			c.population = a.Population;
			c.citysprite = cityGO.AddComponent<tk2dSprite>();
			c.citysprite.spriteId = c.citysprite.GetSpriteIdByName("2a_city-icon");
			Rend(cityGO, SpriteMaterial);
			cityList.Add(c);
		}
		cities.allcities = cityList.ToArray();

		// An empty root object with this name and no components.
		Obj("Explosphereholder", null);

		// Added now that the colour lookup exists. Launching starts false, and the interval and
		// wait are both 3 s.
		IntroRocketLauncher intro = introGO.AddComponent<IntroRocketLauncher>();
		intro.texlooker = look;
		intro.randominterval = 3f;
		intro.waittime = 3f;
		intro.launching = false;

		GameObject builderGO = Obj("SuperWeaponBaseBuilder", null);
		SuperWeaponBaseBuilder builder = builderGO.AddComponent<SuperWeaponBaseBuilder>();
		// The order Tsar, then stealth bomber.
		builder.superWeaponPrefabs = new GameObject[] { prefabs.Tsar, prefabs.StealthBomber };

		BuildHud();

		// --- one AI per alliance ---
		foreach (AllianceInfo a in Alliances) {
			// Eleven AIs, one for each entry of Alliances. Neutral nations get none.
			BuildAI(a, aiGame, neutralNormal, neutralHit, neutralBusy);
		}

		BuildTutorial();

		// --- radial menus (phone and pad) and UI cameras (phone and pad); Shell keeps one of each ---
		List<tk2dUIItem> playerButtons = new List<tk2dUIItem>();
		shell.sm = sm;
		shell.radialPhone = BuildRadial("RadialPhone", true, player, sm, camGO.transform, playerButtons);
		shell.radialPad = BuildRadial("RadialPad", false, player, sm, camGO.transform, playerButtons);
		shell.uiCamPhone = BuildUiCamera("UICamPhone", fog, intro, prefabs, playerButtons);
		shell.uiCamPad = BuildUiCamera("UICamPad", fog, intro, prefabs, playerButtons);
		player.wiredButtons = playerButtons.ToArray();
	}

	static SoundMachine BuildSoundMachine()
	{
		GameObject go = Obj("SoundMachine", null);
		SoundMachine sm = go.AddComponent<SoundMachine>();
		// Four effect tracks and a separate music track, each on its own child object.
		sm.Track1 = Obj("Track1", go.transform).AddComponent<AudioSource>();
		sm.Track2 = Obj("Track2", go.transform).AddComponent<AudioSource>();
		sm.Track3 = Obj("Track3", go.transform).AddComponent<AudioSource>();
		sm.Track4 = Obj("Track4", go.transform).AddComponent<AudioSource>();
		sm.MusicTrack = Obj("MusicTrack", go.transform).AddComponent<AudioSource>();
		// the shell switches the music player on at start
		sm.MusicTrack.enabled = false;
		sm.MusicTrack.loop = true;
		// Four music clips with a volume of 1 each, in the order the music array keeps.
		sm.music = new AudioClip[] {
			Clip("music main menu", 120f), Clip("music end screen", 60f), Clip("music game", 180f), Clip("music drama", 90f),
		};
		sm.musicvolume = new float[] { 1f, 1f, 1f, 1f };
		string[] sfx = {
			"sfx menu rocket", "sfx overlay", "sfx counter line add", "sfx counter line confirm", "sfx counter line remove",
			"sfx rocket launch", "sfx game button add", "sfx game button confirm", "sfx game button remove", "sfx pause music",
			"sfx countdown", "sfx end screen rocket", "sfx toggle double", "sfx single start", "sfx two player wait", "sfx game start",
		};
		sm.sfx = new AudioClip[sfx.Length];
		sm.sfxvolume = new float[sfx.Length];
		for (int i = 0; i < sfx.Length; i++) {
			// Every effect lasts 1.5 s, except index 9, "sfx pause music", which lasts 30 s.
			sm.sfx[i] = Clip(sfx[i], i == 9 ? 30f : 1.5f);
			sm.sfxvolume[i] = 1f;
		}
		return sm;
	}

	// the finger that points at targets, with its three animations and the confirm spheres ("atkcom")
	static void BuildFinger(Player player)
	{
		// The finger rig hangs under the player object. Each of its three animated fingers has a
		// disabled confirm sphere of its own.
		GameObject finger = Obj("FingerAnimator", player.transform);
		player.fingeranimator = finger.transform;
		// short clips: a tap's release comes after the press animation, as a quick tap does on the device
		player.fingeranimation = Anim(Obj("Finger", finger.transform), 0.05f, "nothing", "Targeting", "denied");
		player.firststrikeanimation = Anim(Obj("FirstStrikeFinger", finger.transform), 0.05f, "nothing2", "firststrike");
		player.superanimation = Anim(Obj("SuperFinger", finger.transform), 0.05f, "nothing4", "superattack");
		player.attacksphere = ConfirmSphere(player.fingeranimation.gameObject);
		player.firststrikesphere = ConfirmSphere(player.firststrikeanimation.gameObject);
		player.supersphere = ConfirmSphere(player.superanimation.gameObject);
	}

	/// <summary>
	/// A disabled sphere collider of radius 1.5 with the "atkcom" tag, under its finger.
	/// </summary>
	static Collider ConfirmSphere(GameObject parent)
	{
		GameObject go = Obj("ConfirmSphere", parent.transform);
		go.tag = "atkcom";
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = 1.5f;
		c.enabled = false;
		return c;
	}

	static Nation BuildNation(NationInfo info, Transform continent, Prefabs prefabs, Transform introrock, Material[] materials)
	{
		// The nation sits on the surface at Dir * 50. Its local up points away from the centre, so
		// the offsets below lift parts off the ground.
		GameObject go = Obj(info.Name, continent);
		go.tag = "nation";
		go.transform.position = info.Dir * GlobeRadius;
		go.transform.rotation = Quaternion.FromToRotation(Vector3.up, info.Dir);
		Nation n = go.AddComponent<Nation>();
		n.currentAllianceName = info.Alliance;
		// Neutral nations start idle and alliance nations start active.
		n.currentstate = info.Alliance == Alliance.Name.neutral ? Nation.State.idle : Nation.State.active;
		// Clones give each nation its own rocket counts and material array, so changing one
		// nation's array leaves the others and the NationInfo unchanged.
		n.rocketAmount = (int[])info.Rockets.Clone();
		n.testmaterials = (Material[])materials.Clone();
		n.outlinematerial = null;
		// Empty until SetNeighbours replaces neighbors for every nation. neighborsSeabridge is
		// replaced only for bridged nations.
		n.neighbors = new Nation[0];
		n.neighborsSeabridge = new Nation[0];
		n.therings = prefabs.Rings;
		n.expander = prefabs.Expander;
		n.warningparticle = prefabs.WarningParticle;

		// Normal, highlight and outline visuals are stacked at heights 0, 0.05 and 0.1. Only the
		// first starts visible.
		n.nationvisual = Rend(Obj(info.Name + "_NV", go.transform), materials[0]);
		n.highlightvisual = Rend(Obj(info.Name + "_HL", go.transform, new Vector3(0f, 0.05f, 0f)), materials[2], false);
		n.outlinevisual = Rend(Obj(info.Name + "_OL", go.transform, new Vector3(0f, 0.1f, 0f)), Mat(info.Name + " outline", Color.white), false);

		GameObject baseGO = Obj("Rocketbase", go.transform, new Vector3(0f, 0.5f, 0f));
		// Every base shares the same prefab sets and the intro launcher transform.
		RocketBase rb = baseGO.AddComponent<RocketBase>();
		rb.basicrockets = prefabs.BasicRockets;
		rb.advancedrockets = prefabs.AdvancedRockets;
		rb.dummyrockets = prefabs.DummyRockets;
		rb.interceptrocket = prefabs.Interceptor;
		rb.advancedinterceptrocket = prefabs.AdvancedInterceptor;
		rb.introrock = introrock;
		n.rocketbase = rb;

		n.buildprogress = BuildProgressbar(go.transform);
		return n;
	}

	/// <summary>
	/// A world-space bar above and in front of the nation: back and front 40 × 6, a hidden bonus
	/// icon, and eight hidden rocket slots.
	/// </summary>
	static Progressbar BuildProgressbar(Transform nation)
	{
		GameObject go = Obj("Progressbar", nation, new Vector3(0f, 1f, -3f));
		Progressbar bar = go.AddComponent<Progressbar>();
		bar.back = Sliced(go.transform, "Back", "2a_loadingbar-missilebuild", new Vector2(40f, 6f));
		bar.front = Sliced(go.transform, "Front", "2a_loadingbar-front", new Vector2(40f, 6f));
		bar.bonusicon = Sprite(go.transform, "BonusIcon", "2a_loadingbar-researchicon", false);
		bar.rockets = new tk2dSprite[8];
		for (int i = 0; i < bar.rockets.Length; i++) {
			bar.rockets[i] = Sprite(go.transform, "Rocket" + (i + 1), "2a_missile-holder", false);
			// Slot i is at x = -14 + 4i, so the eight slots span -14 to 14 at height 6.
			bar.rockets[i].transform.localPosition = new Vector3(-14f + 4f * i, 6f, 0f);
		}
		return bar;
	}

	/// <summary>
	/// Any two nations less than 26° apart are neighbours both ways, since the angle is symmetric.
	/// USA_1 and USA_2, about 10° apart, are neighbours; distant nations are linked only through
	/// SeaBridges.
	/// </summary>
	static void SetNeighbours(List<NationInfo> world)
	{
		Dictionary<string, NationInfo> byName = new Dictionary<string, NationInfo>();
		foreach (NationInfo n in world) {
			byName[n.Name] = n;
		}
		foreach (NationInfo n in world) {
			List<Nation> near = new List<Nation>();
			foreach (NationInfo m in world) {
				// m != n keeps a nation out of its own list.
				if (m != n && Vector3.Angle(n.Dir, m.Dir) < NeighbourDegrees) {
					near.Add(m.Nation);
				}
			}
			n.Nation.neighbors = near.ToArray();
		}
		// Each bridge is added to both ends, so every bridged nation lists the other one. A name
		// used in two pairs gets both partners.
		Dictionary<NationInfo, List<Nation>> bridges = new Dictionary<NationInfo, List<Nation>>();
		foreach (string[] pair in SeaBridges) {
			NationInfo a = byName[pair[0]], b = byName[pair[1]];
			if (!bridges.ContainsKey(a)) bridges[a] = new List<Nation>();
			if (!bridges.ContainsKey(b)) bridges[b] = new List<Nation>();
			bridges[a].Add(b.Nation);
			bridges[b].Add(a.Nation);
		}
		foreach (KeyValuePair<NationInfo, List<Nation>> kv in bridges) {
			kv.Key.Nation.neighborsSeabridge = kv.Value.ToArray();
		}
	}

	/// <summary>
	/// The selector's texture: each pixel shows the colour of the nearest nation within its area,
	/// else ocean (opaque black). Pixel (i, j) is painted for the texture coordinate (i/w, j/h),
	/// the one LookUpTextureColor rounds to that pixel.
	/// </summary>
	static Texture2D NationTexture(List<NationInfo> world, Quaternion selectorRotation)
	{
		Texture2D tex = new Texture2D(SelectorWidth, SelectorHeight);
		Color[] pixels = new Color[SelectorWidth * SelectorHeight];
		float cosArea = Mathf.Cos(NationAreaDegrees * Mathf.Deg2Rad);
		for (int j = 0; j < SelectorHeight; j++) {
			for (int i = 0; i < SelectorWidth; i++) {
				// The texture coordinate is turned into a direction on the unrotated sphere. It is
				// then turned by the selector's rotation into world space, where the nations' Dir
				// values live.
				Vector3 local = Physics.SphereDirection(new Vector2((float)i / SelectorWidth, (float)j / SelectorHeight));
				Vector3 d = selectorRotation * local;
				float best = cosArea;
				Color color = Color.black;
				foreach (NationInfo n in world) {
					float dot = Vector3.Dot(d, n.Dir);
					if (dot > best) {
						best = dot;
						color = n.AreaColor;
					}
				}
				// Row j, column i, stored row by row as SetPixels expects.
				pixels[j * SelectorWidth + i] = color;
			}
		}
		tex.SetPixels(pixels);
		tex.Apply();
		return tex;
	}

	static void BuildHud()
	{
		// The HUD root; Game's state finds it by the name "HUD".
		GameObject hudGO = Obj("HUD", null);
		HUD hud = hudGO.AddComponent<HUD>();
		hud.alignleft = false;
		hud.GUICam = null;

		// Three buttons stacked at y = 0.3, 0 and -0.3 under the HUD root.
		GameObject fs = HudButton<FirstStrikeController>(hudGO.transform, "Do_NewFirstStrike_", "Firststrike_Idle", new Vector3(0f, 0.3f, 0f));
		FirstStrikeController fsc = fs.GetComponent<FirstStrikeController>();
		fsc.minirockets = new tk2dSprite[9];
		GameObject minis = Obj("Minirockets", fs.transform);
		for (int i = 0; i < 9; i++) {
			Sprite(minis.transform, "Rocket" + (i + 1), "2a_missile-holder");
		}
		HudButton<SuperWeaponController>(hudGO.transform, "Do_NewSuperWeapon_", "Superweapon_Idle", new Vector3(0f, 0f, 0f));
		HudButton<HighlightController>(hudGO.transform, "Do_NewHighlight_", "Highlight_Idle", new Vector3(0f, -0.3f, 0f));
	}

	/// <summary>
	/// Every HUD button has the same layout. Game's state reads the child "Status" text and whether
	/// this collider is enabled, printing " off" when it is not. The HUDButton script T is added
	/// last, after the children it refers to.
	/// </summary>
	static GameObject HudButton<T>(Transform hud, string name, string spriteName, Vector3 position) where T : HUDButton
	{
		GameObject go = Obj(name, hud, position);
		go.AddComponent<tk2dUIItem>();
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = 0.1f;
		Sprite(go.transform, "Button", spriteName);
		Sprite(go.transform, "Lock", "Lock", false);
		Text(go.transform, "Status", string.Empty);
		GameObject progress = Obj("Progress", go.transform);
		ProgressbarMenu bar = progress.AddComponent<ProgressbarMenu>();
		bar.back = Sliced(progress.transform, "Back", "progress_back", new Vector2(30f, 4f));
		bar.front = Sliced(progress.transform, "Front", "progress_front", new Vector2(30f, 4f));
		go.AddComponent<T>();
		return go;
	}

	/// <summary>
	/// The alliance's materials come from its colour: busy is halfway to white and hit is halfway
	/// to black. USA's (0.2, 0.4, 1), for example, gives busy (0.6, 0.7, 1) and hit (0.1, 0.2,
	/// 0.5).
	/// </summary>
	static void BuildAI(AllianceInfo a, AIGame aiGame, Material neutralNormal, Material neutralHit, Material neutralBusy)
	{
		GameObject go = Obj("AI_" + a.Name, null);
		AIWrapper w = go.AddComponent<AIWrapper>();
		w.allianceName = a.Name;
		w.aiGame = aiGame;
		w.alliancenormal = Mat(a.Name + " normal", a.Color);
		w.alliancebusy = Mat(a.Name + " busy", Color.Lerp(a.Color, Color.white, 0.5f));
		w.alliancehit = Mat(a.Name + " hit", Color.Lerp(a.Color, Color.black, 0.5f));
		w.neutralnormal = neutralNormal;
		w.neutralhit = neutralHit;
		w.neutralbusy = neutralBusy;
		w.hlcolor = a.Color;
		// The highlight material has the alliance's colour at alpha 0.
		w.hlmaterial = Mat(a.Name + " highlight", new Color(a.Color.r, a.Color.g, a.Color.b, 0f));
		w.techTreeStart = new int[4];
		// the alliance's emblem floats above its land; super weapons start from there
		GameObject emblem = Obj("Emblem", go.transform);
		Vector3 d = Dir(a.Lat, a.Lon);
		// The emblem is placed 57.5 units out (1.15 × 50) above the alliance's centre. It starts
		// inactive.
		emblem.transform.position = d * (GlobeRadius * 1.15f);
		emblem.transform.rotation = Quaternion.FromToRotation(Vector3.up, d);
		w.emblem = emblem.AddComponent<tk2dSprite>();
		// The sprite name is "emblem_" plus the alliance name in lower case, for example
		// "emblem_usa" or "emblem_westerneurope".
		w.emblem.spriteId = w.emblem.GetSpriteIdByName("emblem_" + a.Name.ToString().ToLower());
		Rend(emblem, SpriteMaterial);
		emblem.SetActive(false);
	}

	static void BuildTutorial()
	{
		GameObject go = Obj("Tutorial", null);
		Tutorial t = go.AddComponent<Tutorial>();
		GameObject overlay = Obj("TutorialOverlay", go.transform);
		Sprite(overlay.transform, "Background", "tutorial_background");
		t.overlay = overlay;
		t.pageText = Text(overlay.transform, "TutorialText", string.Empty);
		// The next button goes into no wired list. Game's state prints its name, "TutorialNext_",
		// while the overlay is active.
		t.nextButton = Button(overlay.transform, "TutorialNext_", null);
	}

	/// <summary>
	/// The radial menu (world space, placed over the selected nation by the player). Buttons:
	/// 0 attack, 1 first strike, 2 expand, 3 research, 4 disarm, 5-7 cruise/IRBM/ICBM (build or
	/// disarm), 8 defend. Each has its sprite, its turning label and a collider on layer 11.
	/// </summary>
	static GameObject BuildRadial(string name, bool phone, Player player, SoundMachine sm, Transform mainCam, List<tk2dUIItem> playerButtons)
	{
		GameObject go = Obj(name, null);
		radialmaster r = go.AddComponent<radialmaster>();
		r.desiredradius = 23f;
		r.playerscript = player;
		r.sm = sm;
		r.MainCam = mainCam;
		r.isiphoneversion = phone;

		string[] buttonNames = {
			"PressAttack_", "SelectFirstStrike_", "PressExpand_", "PressResearch_", "PressDestroy_",
			"PressRocket1_", "PressRocket2_", "PressRocket3_", "PressDefend_",
		};
		string[] labels = { "attack", "firststrike", "expand", "research", "disarm", "cruise", "irbm", "icbm", "defend" };
		int count = buttonNames.Length;
		r.thebuttons = new Transform[count];
		r.buttonsprites = new tk2dSprite[count];
		r.buttonsprites2 = new tk2dSprite[0];
		r.buttoncircles = new vectorcircle[count];
		r.buttoncolliders = new Collider[count];
		r.turningtexts = new Transform[count];
		r.changetexts = new tk2dSprite[3];
		r.bottomrings = new tk2dSprite[0];
		r.animatebutton = new bool[count];
		// One animation slot for each button. Game's state reports the menu as moving while any
		// animatebutton entry is true.
		r.targetpositions = new Vector3[count];
		r.startpositions = new Vector3[count];
		r.timedurations = new float[count];
		r.totaltimes = new float[count];
		List<tk2dUIItem> radialButtons = new List<tk2dUIItem>();
		Material ringMat = Mat("radial ring", Color.white);
		for (int i = 0; i < count; i++) {
			// first strike is the player's own method; the others are radialmaster's
			tk2dUIItem item = Button(go.transform, buttonNames[i], i == 1 ? playerButtons : radialButtons);
			GameObject b = item.gameObject;
			b.layer = RadialButtonLayer;
			SphereCollider c = b.AddComponent<SphereCollider>();
			c.radius = 5f;
			c.enabled = false;
			r.thebuttons[i] = b.transform;
			r.buttonsprites[i] = b.transform.Find("Sprite").GetComponent<tk2dSprite>();
			r.buttonsprites[i].renderer.enabled = false;
			r.buttoncolliders[i] = c;
			GameObject label = Obj("Text", b.transform);
			tk2dSprite labelSprite = label.AddComponent<tk2dSprite>();
			// Labels use the names "03_" plus the label word, for example "03_attack".
			labelSprite.spriteId = labelSprite.GetSpriteIdByName("03_" + labels[i]);
			Rend(label, SpriteMaterial);
			r.turningtexts[i] = label.transform;
			// The three rocket buttons, indices 5 to 7, also keep their label sprites as
			// changetexts 0 to 2.
			if (i >= 5 && i <= 7) {
				r.changetexts[i - 5] = labelSprite;
			}
			GameObject circle = Obj("Circle", b.transform);
			vectorcircle vc = circle.AddComponent<vectorcircle>();
			vc.lineradius = 5f;
			vc.lineMat = ringMat;
			r.buttoncircles[i] = vc;
		}
		// circles and buttoncircles refer to the same array.
		r.circles = r.buttoncircles;
		GameObject lines = Obj("Lines", go.transform);
		r.linemaster = lines.AddComponent<vectorlinks>();
		r.linemaster.lineMat = ringMat;
		r.wiredButtons = radialButtons.ToArray();
		return go;
	}

	/// <summary>
	/// A UI camera with the menu controller and its menus (inactive: the shell activates the one it
	/// keeps). Menu buttons call Menuswitcher by their names; the research menu's buttons are the
	/// player's.
	/// </summary>
	static GameObject BuildUiCamera(string name, WriteFogAlpha fog, IntroRocketLauncher intro, Prefabs prefabs, List<tk2dUIItem> playerButtons)
	{
		// An orthographic overlay camera drawn after the main one (depth 1) that clears only
		// depth, so the globe stays visible behind the menus.
		GameObject go = Obj(name, null);
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.depth = 1f;
		cam.clearFlags = CameraClearFlags.Depth;
		Menuswitcher ms = go.AddComponent<Menuswitcher>();
		List<tk2dUIItem> wired = new List<tk2dUIItem>();

		// Eight slots indexed by MainMenus value. Seven menus are assigned below.
		GameObject[] menus = new GameObject[8];

		GameObject main = Obj("Menu_Main", go.transform);
		Sprite(main.transform, "Title", "title");
		Button(main.transform, "Do_ToMenu1", wired);   // play: to the alliance selection
		Button(main.transform, "Do_ToMenu5", wired);   // credits
		menus[(int)Menuswitcher.MainMenus.Main] = main;

		GameObject select = Obj("Menu_Select", go.transform);
		ms.allianceText = Text(select.transform, "AllianceText", string.Empty);
		ms.missionLines = new tk2dTextMesh[4];
		for (int i = 0; i < 4; i++) {
			ms.missionLines[i] = Text(select.transform, "Mission" + (i + 1), string.Empty);
		}
		ms.selectionInfoText = Text(select.transform, "SelectionInfo", string.Empty);
		Button(select.transform, "Do_SwipeL_", wired);
		Button(select.transform, "Do_SwipeR_", wired);
		for (int i = 1; i <= 5; i++) {
			// Five start buttons, "Do_StartGame1" to "Do_StartGame5".
			Button(select.transform, "Do_StartGame" + i, wired);
		}
		Button(select.transform, "Do_ToMenu0", wired);
		menus[(int)Menuswitcher.MainMenus.Select_1d] = select;

		GameObject ingame = Obj("Menu_InGame", go.transform);
		ms.alertText = Text(ingame.transform, "AlertText", string.Empty);
		Button(ingame.transform, "Do_FastPlay_", wired);
		menus[(int)Menuswitcher.MainMenus.InGame] = ingame;

		GameObject over = Obj("Menu_GameOver", go.transform);
		ms.gameOverText = Text(over.transform, "GameOverText", string.Empty);
		// The game-over and true-end menus reuse the same button names. Game.Click takes the first
		// enabled button that is active in the hierarchy, so only the open menu's button is
		// clicked.
		Button(over.transform, "Do_Restart_", wired);
		Button(over.transform, "Do_BackToSelection_", wired);
		menus[(int)Menuswitcher.MainMenus.GameOver] = over;

		GameObject trueEnd = Obj("Menu_TrueEnd", go.transform);
		ms.trueEndText = Text(trueEnd.transform, "TrueEndText", string.Empty);
		Button(trueEnd.transform, "Do_Restart_", wired);
		Button(trueEnd.transform, "Do_BackToSelection_", wired);
		menus[(int)Menuswitcher.MainMenus.TrueEnd] = trueEnd;

		GameObject credits = Obj("Menu_Credits", go.transform);
		Button(credits.transform, "Do_ToMenu0", wired);
		menus[(int)Menuswitcher.MainMenus.Credits] = credits;

		GameObject research = Obj("Menu_Research", go.transform);
		for (int i = 0; i < 4; i++) {
			Button(research.transform, "ResearchRequest" + i, playerButtons);
		}
		// The super weapon buttons are named by the enum's integer value, so their names follow
		// TechTreeSuperWeapon.WeaponTypes.
		Button(research.transform, "ResearchSuperWeaponRequest" + (int)TechTreeSuperWeapon.WeaponTypes.TSAR, playerButtons);
		Button(research.transform, "ResearchSuperWeaponRequest" + (int)TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER, playerButtons);
		Button(research.transform, "AbortResearch_", playerButtons);
		menus[(int)Menuswitcher.MainMenus.Research] = research;

		// the credits' texts turn around this object; it stays active so its Start has run when the menu opens
		GameObject creditsGO = Obj("CreditsBuilder", go.transform);
		TextCreditsBuilder builder = creditsGO.AddComponent<TextCreditsBuilder>();
		builder.textMaster = prefabs.CreditText;
		builder.textMasterWhite = prefabs.CreditTextWhite;
		builder.credits = new string[] { "game design", "the team", "", "music", "the composer", "", "thank you for playing" };
		builder.startrotation = 0f;
		// Steps of 12 between lines and 24 at breaks. The rotater starts disabled.
		builder.rotationstep = 12f;
		builder.breakstep = 24f;
		builder.rotater = creditsGO.AddComponent<CreditsRotate>();
		builder.rotater.enabled = false;

		GameObject notice = Obj("UnlockNotice", go.transform);
		Sprite(notice.transform, "Background", "unlock_background");
		ms.unlockNotice = notice;
		ms.unlockText = Text(notice.transform, "UnlockText", string.Empty);

		ms.menus = menus;
		ms.wiredButtons = wired.ToArray();
		ms.fowmanager = fog;
		ms.introRockets = intro;
		ms.creditsBuilder = builder;

		// Deactivated last, after every link is set. This applies to both cameras, so their
		// buttons are not active in the hierarchy until one is activated.
		go.SetActive(false);
		return go;
	}

	#endregion
}

/// <summary>The scene's share buttons: SocialMedia is no behaviour, so its buttons reach it through this one.</summary>
public class ShareButtons : MonoBehaviour
{
	/// <summary>
	/// Reached by a message to the Shell object, for example the command "send Shell
	/// PostToFacebook". It forwards to the SocialMedia singleton.
	/// </summary>
	public void PostToFacebook()
	{
		SocialMedia.Instance.PostToFacebook();
	}

	public void PostToTwitter()
	{
		// Like PostToFacebook, this forwards to the same singleton's Twitter post.
		SocialMedia.Instance.PostToTwitter();
	}
}
