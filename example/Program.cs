// The host: builds scene 0 (menu) and scene 1 (game) with blank placeholder art, and drives the
// engine stand-in with typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host {

	/// <summary>
	/// Reads one command per input line until Engine.quit is set or input ends. A command that
	/// fails to parse prints "unknown command" and the loop goes on: a bad number gives
	/// FormatException, a missing word IndexOutOfRangeException, and an unknown key name, an
	/// unknown command or a bare "axis" gives an ArgumentException or a subclass of it. Any other
	/// exception ends the program.
	/// </summary>
	public static void Main ()
	{
		Boot ();
		string line;
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			try {
				Do (line);
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
				Console.WriteLine ("unknown command: " + line);
			}
		}
	}

	/// <summary>
	/// Scene 0 must be Menu and scene 1 Game, because Engine.Load and Application.LoadLevel pick a
	/// scene by its index in this array. Resetting quit lets Boot start over after a quit.
	/// </summary>
	public static void Boot ()
	{
		Engine.quit = false;
		Engine.scenes = new Action[] { Menu, Game };
		Engine.Load (0);
	}

	public static void Do (string line)
	{
		// Runs of spaces count as one separator, so "click  Start" works, and a blank line does
		// nothing.
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		switch (w[0]) {
		case "click":
			// Menu exists only in scene 0, so in the game scene Find gives null and "click" is
			// rejected in the same way as a name other than Start or Quit.
			GameObject menu = GameObject.Find ("Menu");
			if (menu == null || w[1] != "Start" && w[1] != "Quit")
				throw new ArgumentException ();
			if (w[1] == "Start")
				menu.GetComponent<MainMenu> ().StartGame ();
			else
				menu.GetComponent<MainMenu> ().Quit ();
			// One frame follows the click, and at its end Engine removes destroyed objects and
			// applies any scene load asked for through Application.LoadLevel.
			Engine.Frame ();
			break;
		case "axis":
			// Every word between the command and the last one forms the axis name, so "axis Mouse
			// X 0.5" sets "Mouse X" to 0.5; the value holds until it is set again.
			Input.axes[string.Join (" ", w, 1, w.Length - 2)] = Number (w[w.Length - 1]);
			break;
		case "button":
			// Any word other than "on" releases the button, as in "button Fire1 off".
			if (w[2] == "on")
				Input.buttons.Add (w[1]);
			else
				Input.buttons.Remove (w[1]);
			break;
		case "key":
			// The key counts as down only during the next frame, because Engine.Frame clears
			// pressed at its end; two "key" commands with no frame between them are down together.
			Input.pressed.Add (Enum.Parse<KeyCode> (w[1]));
			break;
		case "wait":
			// Seconds become whole frames of Time.deltaTime, rounded to the nearest with ties to
			// even. "wait 1" runs 50 frames, while "wait 0.01" gives 0.5 and rounds to 0 frames.
			// Negative times run none, and a quit stops the loop early.
			for (int i = (int)Math.Round (Number (w[1]) / Time.deltaTime); i > 0 && !Engine.quit; i--)
				Engine.Frame ();
			break;
		case "look":
			Console.WriteLine (Look ());
			break;
		default:
			throw new ArgumentException ();
		}
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same under any system locale.
	/// </summary>
	static float Number (string text) { return float.Parse (text, CultureInfo.InvariantCulture); }

	static string Show (Vector3 v) { return string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z); }

	static string Shown (GameObject g) { return g.activeSelf ? "shown" : "hidden"; }

	public static string Look ()
	{
		string cursor = "cursor " + (Cursor.visible ? "shown" : "hidden");
		if (Engine.level == 0)
			return "menu: " + GameObject.Find ("HS").GetComponent<Text> ().text + "; " + cursor;
		// Objects are found by the names Game gives them, so renaming one there makes Find return
		// null and Look throw.
		GameManager gm = GameObject.Find ("GAME Manager").GetComponent<GameManager> ();
		HUD hud = GameObject.Find ("HUD").GetComponent<HUD> ();
		Transform player = gm.player.transform, camera = Camera.main.transform;
		// The angle arrives as 0 to 360 and is shown folded into -180..180 with its sign flipped:
		// 350 shows as 10, and 10 shows as -10.
		float pitch = camera.localEulerAngles.x;
		string text = string.Format (CultureInfo.InvariantCulture,
			"health {0:F1} ammo {1:F1} grenade {2:F1} (sliders); kills {3} round {4} (texts); crosshair {5:F2}\n" +
			"game over {6}, weapon {7}, crosshair {8}; {9}\nplayer {10} yaw {11:F1} pitch {12:F1}",
			hud.healthSlider.value, hud.ammoSlider.value, hud.grenadeSlider.value, hud.kills.text, hud.round.text,
			gm.crosshair.transform.localScale.x, Shown (gm.gameover), Shown (gm.weapon), Shown (gm.crosshair), cursor,
			Show (player.position), player.localEulerAngles.y, pitch > 180 ? 360 - pitch : 0 - pitch);
		// Only Instantiate appends "(Clone)", so this lists spawned copies. Engine.All skips
		// inactive objects, and the children of a clone keep their own names, so neither of these
		// is listed.
		foreach (GameObject g in Engine.All ().Where (o => o.name.EndsWith ("(Clone)"))) {
			text += "\n" + g.name + " " + Show (g.transform.position);
			Animator anim = g.GetComponent<Animator> ();
			// Set flags are joined with "+", as in "Walking+Attacking"; when none is set, only a
			// space is added.
			if (anim != null)
				text += " " + string.Join ("+", new[] { "Walking", "Attacking", "Dead" }.Where (anim.GetBool));
			CaveTroll troll = g.GetComponent<CaveTroll> ();
			Scrugg scrugg = g.GetComponent<Scrugg> ();
			if (troll != null)
				text += " health " + troll.health;
			// One character per limb in limb order: 'o' while its renderer is enabled and '-' once
			// it is disabled.
			if (scrugg != null)
				text += " spine hits " + scrugg.spineLoss + " limbs " +
					string.Concat (scrugg.limb.Select (l => l.GetComponent<SkinnedMeshRenderer> ().enabled ? 'o' : '-'));
		}
		return text;
	}

	/// <summary>
	/// The parent is attached before localPosition is set, so x, y and z are relative to the
	/// parent.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject (name);
		if (parent != null)
			g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3 (x, y, z);
		return g;
	}

	/// <summary>
	/// Engine.Asset takes the object out of the scene roots, so it is not ticked, not found by Find
	/// and not woken on load; it serves only as the original for Instantiate. When active is false,
	/// copies start inactive too, because Copy keeps the flag.
	/// </summary>
	static GameObject Prefab (string name, bool active = true)
	{
		GameObject g = Engine.Asset (new GameObject (name));
		g.SetActive (active);
		return g;
	}

	static void Menu ()
	{
		Make ("HS").AddComponent<Text> ();
		Make ("Menu").AddComponent<MainMenu> ();
	}

	// A box collider, for the floor and the walls.
	static GameObject Block (string name, float x, float y, float z, float width, float height, float depth)
	{
		GameObject g = Make (name, null, x, y, z);
		g.AddComponent<BoxCollider> ().size = new Vector3 (width, height, depth);
		return g;
	}

	static Slider Bar (GameObject hud, string name)
	{
		// maxValue is raised to 100 because Slider clamps value between minValue and maxValue, and
		// maxValue is 1 by default.
		Slider slider = Make (name, hud).AddComponent<Slider> ();
		slider.maxValue = 100;
		return slider;
	}

	/// <summary>
	/// Runs while Engine.building is set, so no Awake is called until the whole scene exists and
	/// every field below has been assigned.
	/// </summary>
	static void Game ()
	{
		GameObject player = Make ("PLAYER");
		player.AddComponent<Player> ();
		FPSInput input = player.AddComponent<FPSInput> ();
		CharacterMotor motor = player.AddComponent<CharacterMotor> ();
		MouseLook look = player.AddComponent<MouseLook> ();
		// The body turns for MouseX and the camera child for MouseY, so the camera and the weapon
		// under it get both turns.
		look.axes = MouseLook.RotationAxes.MouseX;
		GameObject camera = Make ("Camera", player, 0, 1.6f, 0);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ();
		camera.AddComponent<MouseLook> ().axes = MouseLook.RotationAxes.MouseY;
		GameObject weapon = Make ("Weapon", camera, 0.3f, -0.3f, 0.5f);
		Weapon gun = weapon.AddComponent<Weapon> ();
		weapon.AddComponent<Animation> ();
		gun.muzzleFlash = Make ("Muzzle Flash", weapon, 0, 0, 0.5f);
		gun.muzzleFlash.SetActive (false);
		gun.bloodSplatPrefab = Prefab ("Blood Splat");

		GameObject grenade = Prefab ("Grenade");
		grenade.AddComponent<Rigidbody> ();
		grenade.AddComponent<MeshRenderer> ();
		grenade.AddComponent<GrenadeEffects> ().explosionPrefab = Prefab ("Explosion");
		player.AddComponent<Grenade> ().grenadePrefab = grenade;

		GameObject canvas = Make ("HUD");
		HUD hud = canvas.AddComponent<HUD> ();
		hud.healthSlider = Bar (canvas, "Health");
		hud.ammoSlider = Bar (canvas, "Ammo");
		hud.grenadeSlider = Bar (canvas, "Grenade");
		hud.kills = Make ("Kills", canvas).AddComponent<Text> ();
		hud.round = Make ("Round", canvas).AddComponent<Text> ();
		// RectTransform is added before the parent is set. Adding a Transform type replaces the
		// object's transform, so a parent set on the old one would be lost.
		var crosshair = new GameObject ("Crosshair");
		input.crosshair = crosshair.AddComponent<RectTransform> ();
		crosshair.transform.parent = canvas.transform;
		GameObject gameover = Make ("Game Over", canvas);
		gameover.SetActive (false);

		// The order of these names is the index PlaySoundByIndex takes: 0 is "shot" and 5 is
		// "grenade blast".
		var clips = "shot,hit,scrugg death,player hurt,troll death,grenade blast".Split (',');
		Make ("Sound Controller").AddComponent<BaseSoundController> ().GameSounds = clips.Select (n => new AudioClip { name = n }).ToArray ();

		// A block 1 high centred at y -0.5 puts the top of the floor at y 0.
		Block ("Floor", 0, -0.5f, 0, 200, 1, 200);
		foreach (GameObject wall in new[] { Block ("Wall", 0, 1.5f, 30, 20, 3, 1), Block ("Wall", -30, 1.5f, 0, 1, 3, 20), Block ("Wall", 30, 1.5f, -30, 10, 3, 10) }) {
			wall.tag = "Wall";
			wall.layer = 9;
		}

		// A standing body: Head at eye height, Spine at the chest, Legs below, arms untagged.
		GameObject scrugg = Prefab ("Scrugg", false);
		Scrugg body = scrugg.AddComponent<Scrugg> ();
		scrugg.AddComponent<NavMeshAgent> ();
		scrugg.AddComponent<Animator> ();
		// One tag per limb, with "-" meaning untagged; the order must match the positions below.
		string[] tags = "Head Leg - - Leg Leg Spine Leg - Leg - - Spine Spine Spine Leg -".Split (' ');
		// Seventeen x, y pairs, one per limb, relative to the Scrugg with z 0. Limb 0 sits at (0,
		// 1.6), the Head, and limb 6 at (0, 0.7), a Spine.
		float[] at = { 0, 1.6f, -0.15f, 0.08f, -0.45f, 1, -0.5f, 0.75f, -0.15f, 0.5f, 0.15f, 0.5f, 0, 0.7f, -0.15f, 0.3f, -0.4f, 1.25f,
			0.15f, 0.08f, 0.45f, 1, 0.5f, 0.75f, 0, 1.2f, 0, 0.95f, 0, 1.4f, 0.15f, 0.3f, 0.4f, 1.25f };
		body.limb = new GameObject[17];
		for (int i = 0; i < 17; i++) {
			GameObject limb = body.limb[i] = Make ("Limb " + i, scrugg, at[2 * i], at[2 * i + 1]);
			limb.tag = tags[i] == "-" ? "Untagged" : tags[i];
			// CharacterMotor's ground ray skips layer 10, used here, and layer 12, used for the
			// troll.
			limb.layer = 10;
			// The radius is 0.2 for the head (limb 0), 0.15 for Spine limbs and 0.1 for the rest.
			limb.AddComponent<SphereCollider> ().radius = i == 0 ? 0.2f : tags[i] == "Spine" ? 0.15f : 0.1f;
			limb.AddComponent<SkinnedMeshRenderer> ();
		}

		GameObject troll = Prefab ("Troll", false);
		troll.tag = "Troll";
		troll.layer = 12;
		troll.AddComponent<CaveTroll> ();
		troll.AddComponent<NavMeshAgent> ();
		troll.AddComponent<Animator> ();
		CapsuleCollider capsule = troll.AddComponent<CapsuleCollider> ();
		// A centre of 1.5 and a height of 3 make the capsule span y 0 to 3 above the troll's
		// origin.
		capsule.center = new Vector3 (0, 1.5f, 0);
		capsule.height = 3;
		capsule.radius = 0.75f;

		GameManager gm = Make ("GAME Manager").AddComponent<GameManager> ();
		gm.m = motor;
		gm.f = input;
		gm.l = look;
		gm.gameover = gameover;
		gm.weapon = weapon;
		gm.crosshair = crosshair;
		gm.scrugg = scrugg;
		gm.player = player;
		gm.troll = troll;
		gm.spawn = Prefab ("Spawn Effect");
	}
}
