/*
 * Tests the game's scripts by booting a host, driving its scenes with typed commands such as
 * click, key, axis, button and wait, and checking the results. Results are read from static fields
 * on Player, GameManager and Engine, from the Host.Look text and from the captured console log.
 * The game state is static and Console is redirected, so test parallelization is switched off at
 * assembly level. Each test starts clean through the constructor, and the static helpers start a
 * round and place or spawn monsters.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Drives the real scripts through the example's scenes, with the host's typed commands.
public class GameTests {
	/// <summary>
	/// Captures console output, where the game's sounds appear as lines such as "sound: shot".
	/// </summary>
	StringWriter log = new StringWriter ();

	/// <summary>
	/// xUnit builds a new instance per test, so this reset and reboot runs before every test.
	/// </summary>
	public GameTests ()
	{
		// A fresh prefs file per test keeps a high score saved by one test out of the next.
		PlayerPrefs.path = Path.Combine (Path.GetTempPath (), "prefs-" + Guid.NewGuid () + ".txt");
		Input.axes.Clear ();
		Input.buttons.Clear ();
		Input.pressed.Clear ();
		Console.SetOut (log);
		Host.Boot ();
	}

	/// <summary>
	/// Each line goes to Host.Do in order, so a wait after a key lets frames process that key.
	/// </summary>
	static void Run (params string[] lines) { foreach (string line in lines) Host.Do (line); }

	// Starts a game whose monsters stand still unless the test gives them speed.
	static void Begin (params string[] lines)
	{
		Run ("click Start");
		// Zeroed before any frame runs, so tests that want movement set a speed themselves, as the
		// walking test sets 2.5.
		Player.ScruggSpeed = 0;
		Run (lines);
	}

	// Runs frames until done, keeping the player alive while rounds go on.
	static void Until (Func<bool> done)
	{
		for (int i = 0; !done (); i++) {
			// Fails after 10000 frames instead of hanging if the condition never comes true.
			Assert.True (i < 10000);
			// Refilling health each frame stops monster attacks from ending the game before the
			// awaited round.
			Player.health = 100;
			Engine.Frame ();
		}
	}

	/// <summary>
	/// Found by name on each use, so it follows the scene loaded by the latest boot.
	/// </summary>
	static GameManager Manager { get { return GameObject.Find ("GAME Manager").GetComponent<GameManager> (); } }
	static Transform Me { get { return GameObject.Find ("PLAYER").transform; } }
	static Transform Eye { get { return Camera.main.transform; } }

	static void Call (string method, object argument)
	{
		// Invokes a private instance method on the manager by reflection, passing a single
		// argument.
		typeof (GameManager).GetMethod (method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke (Manager, new[] { argument });
	}

	// Starts a game and puts its first scrugg where the test wants it.
	static Scrugg Place (float x, float y, float z)
	{
		// Starts a game only while Engine.level is 0, then waits briefly so the first scrugg
		// exists.
		if (Engine.level == 0)
			Begin ("wait 0.02");
		GameManager.scruggs[0].transform.position = new Vector3 (x, y, z);
		return GameManager.scruggs[0].GetComponent<Scrugg> ();
	}

	static CaveTroll Troll (Vector3 at)
	{
		// Spawns through the manager's private method, then moves the troll at index 0 to the
		// requested spot.
		Call ("SpawnTroll", 0);
		GameManager.trolls[0].transform.position = at;
		return GameManager.trolls[0].GetComponent<CaveTroll> ();
	}

	/// <summary>
	/// A limb counts as shown while its skinned mesh renderer is enabled; limb 0 is the one a head
	/// shot hides.
	/// </summary>
	static bool Shows (Scrugg s, int limb) { return s.limb[limb].GetComponent<SkinnedMeshRenderer> ().enabled; }

	[Fact]
	public void MenuShowsSavedHighScoreStartsAndQuits ()
	{
		Assert.Equal ("menu: HIGH SCORE:  0; cursor shown", Host.Look ());
		PlayerPrefs.SetInt ("HighScore", 7);
		// Rebooting makes the menu read the saved score again.
		Host.Boot ();
		Assert.Equal ("menu: HIGH SCORE:  7; cursor shown", Host.Look ());
		// Set to 9 so the assertion below proves that starting resets the speed to 2.5.
		Player.ScruggSpeed = 9;
		Run ("click Start", "wait 0.02");
		Assert.Equal (2.5f, Player.ScruggSpeed);
		Assert.StartsWith ("health 100.0 ammo 100.0 grenade 100.0 (sliders); kills 0 round 1 (texts)", Host.Look ());
		Assert.Contains ("cursor hidden", Host.Look ());
		Host.Boot ();
		Run ("click Quit");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void SoundControllerPlaysTheClipOfItsIndex ()
	{
		Begin ();
		BaseSoundController.Instance.PlaySoundByIndex (4, Vector3.zero);
		// Begin runs no frames, so the clip for index 4 is the only line logged.
		Assert.Equal ("sound: troll death", log.ToString ().Trim ());
	}

	[Fact]
	public void HeadShotKillsOnceAndTheBodyGoes ()
	{
		Scrugg s = Place (0, 0, 10);
		Run ("key Mouse0", "wait 0.02", "key Mouse0", "wait 0.02");
		Assert.Equal (1, Player.kills);
		Assert.Equal (Scrugg.ScruggState.dead, s.scruggState);
		Assert.True (s.GetComponent<Animator> ().GetBool ("Dead"));
		Assert.False (Shows (s, 0));
		Assert.Equal ("sound: shot,sound: hit,sound: scrugg death", string.Join (",", log.ToString ().Split ('\n').Take (3)).Replace ("\r", ""));
		// A further shot at the dead body finds no head collider and adds no second kill.
		Run ("wait 0.2", "key Mouse0", "wait 0.02");
		Assert.Null (s.limb[0].GetComponent<SphereCollider> ());
		Assert.Equal (1, Player.kills);
		Run ("wait 15");
		// Unity's overloaded equality reports a destroyed object as null once the body is removed.
		Assert.True (s == null);
	}

	[Fact]
	public void ArmHitHidesItsLinkedPartsOnly ()
	{
		Scrugg s = Place (0.4f, 0.35f, 10);
		Run ("key Mouse0", "wait 0.02");
		// One character per limb for all 17: this arm hit hides limbs 2, 3 and 8 and leaves the
		// scrugg walking.
		Assert.Equal ("oo--oooo-oooooooo", string.Concat (Enumerable.Range (0, 17).Select (i => Shows (s, i) ? 'o' : '-')));
		Assert.Equal (Scrugg.ScruggState.walking, s.scruggState);
	}

	[Fact]
	public void SecondSpineHitKills ()
	{
		Scrugg s = Place (0, 0.4f, 5);
		Run ("key Mouse0", "wait 0.02");
		Assert.Equal (1, s.spineLoss);
		Assert.NotEqual (Scrugg.ScruggState.dead, s.scruggState);
		Run ("key Mouse0", "wait 0.02");
		Assert.Equal (Scrugg.ScruggState.dead, s.scruggState);
		Assert.Equal (1, Player.kills);
	}

	[Fact]
	public void WallStopsTheShot ()
	{
		Scrugg s = Place (0, 0, 35);
		Run ("key Mouse0", "wait 0.02");
		// The wall absorbs the shot, yet ammo still falls from 100 to 97, so each shot costs 3.
		Assert.Equal (97, Player.ammo);
		Assert.True (Shows (s, 0));
		Assert.Equal ("sound: shot", log.ToString ().Trim ());
		Assert.Null (GameObject.Find ("Blood Splat(Clone)"));
	}

	[Fact]
	public void NoShotOrThrowWhenEmpty ()
	{
		Scrugg s = Place (0, 0, 10);
		Player.ammo = 0;
		Run ("key Mouse0", "key F", "wait 0.02", "key F", "wait 0.02");
		Assert.True (Shows (s, 0));
		// Ammo regains 13 per second, as the regeneration test shows, so two 0.02 s waits give
		// 0.52.
		Assert.Equal (0.52f, Player.ammo, 0.01f);
		// The first throw uses grenade energy that ammo does not share, and the drained energy
		// blocks the second throw.
		Assert.Equal (1, Engine.All ().Count (g => g.name == "Grenade(Clone)"));
	}

	[Fact]
	public void GrenadeBlastKillsNearScruggsAndHurtsTrolls ()
	{
		Begin ("wait 3.1", "key F", "wait 1");
		Assert.True (Player.grenadeEnergy < 10);
		Transform grenade = GameObject.Find ("Grenade(Clone)").transform;
		Assert.InRange (grenade.position.y, -0.01f, 0.01f);
		Assert.InRange (grenade.position.z, 3, 6);
		// Two units from the grenade puts this scrugg inside the blast, while the one at (20, 0,
		// -20) stays outside.
		Scrugg near = Place (grenade.position.x + 2, 0, grenade.position.z);
		Scrugg far = GameManager.scruggs[1].GetComponent<Scrugg> ();
		far.transform.position = new Vector3 (20, 0, -20);
		CaveTroll troll = Troll (grenade.position);
		Run ("wait 1.1");
		Assert.Equal (Scrugg.ScruggState.dead, near.scruggState);
		Assert.NotEqual (Scrugg.ScruggState.dead, far.scruggState);
		// A grenade kill counts toward Player.kills just as a shot kill does.
		Assert.Equal (GameManager.scruggs.Count (g => g && g.GetComponent<Scrugg> ().scruggState == Scrugg.ScruggState.dead), Player.kills);
		Assert.Equal (100, troll.health);
		Assert.Contains ("sound: grenade blast", log.ToString ());
		Assert.NotNull (GameObject.Find ("Explosion(Clone)"));
		Run ("wait 2");
		Assert.Null (GameObject.Find ("Explosion(Clone)"));
		Assert.Null (GameObject.Find ("Grenade(Clone)"));
	}

	[Fact]
	public void TrollDiesOnItsTwentiethShot ()
	{
		Begin ("wait 0.02");
		CaveTroll troll = Troll (new Vector3 (0, 0, 8));
		for (int i = 0; i < 20; i++) {
			Assert.Equal (CaveTroll.TrollState.walking, troll.scruggState);
			Run ("key Mouse0", "wait 0.02");
		}
		Assert.Equal (CaveTroll.TrollState.dead, troll.scruggState);
		// The one troll's death adds 10 to kills.
		Assert.Equal (10, Player.kills);
		Assert.Null (troll.GetComponent<CapsuleCollider> ());
		Assert.Contains ("sound: troll death", log.ToString ());
		Run ("wait 15");
		Assert.True (troll == null);
	}

	[Fact]
	public void RoundsSpawnTwoMoreMonstersEachRound ()
	{
		Begin ("wait 0.02");
		Assert.Equal (GameManager.scruggs[0].transform.position, GameObject.Find ("Spawn Effect(Clone)").transform.position);
		// Round 2's first spawn comes at once, so the count reads 2 + 1 = 3 here.
		Until (() => Player.round == 2);
		// Round 1's two, and the first of round 2, which spawns at once.
		Assert.Equal (3, GameManager.scruggs.Count);
		Assert.All (GameManager.scruggs, g => Assert.True (g.activeSelf && g.transform.position.y == 0 && Math.Abs (g.transform.position.x) <= 70));
		// The speed is 0.35 at round 2, down from 2.5 at the start.
		Assert.Equal (0.35f, Player.ScruggSpeed, 0.001f);
		Until (() => Player.round == 3);
		// Round 2's four plus round 1's two plus round 3's first spawn give 7.
		Assert.Equal (7, GameManager.scruggs.Count);
		Assert.Empty (GameManager.trolls);
	}

	[Fact]
	public void TrollsJoinFromNumberFourteen ()
	{
		Begin ();
		// With number set to 13, round 2 still brings no trolls and round 3 brings between one and
		// three.
		Manager.number = 13;
		Until (() => Player.round == 2);
		Assert.Empty (GameManager.trolls);
		Until (() => Player.round == 3);
		Assert.InRange (GameManager.trolls.Count, 1, 3);
	}

	[Fact]
	public void StuckCheckDropsToTheFloorAndShiftsOffWalls ()
	{
		Begin ();
		var onFloor = (GameObject)UnityEngine.Object.Instantiate (Manager.scrugg, new Vector3 (5, 50, 5), Quaternion.identity);
		var onWall = (GameObject)UnityEngine.Object.Instantiate (Manager.scrugg, new Vector3 (0, 50, 30), Quaternion.identity);
		Call ("StuckCheck", onFloor);
		Call ("StuckCheck", onWall);
		Assert.Equal (new Vector3 (5, 0, 5), onFloor.transform.position);
		// The scrugg dropped at (0, 50, 30) is moved to (30, 0, 60) and stays active.
		Assert.Equal (new Vector3 (30, 0, 60), onWall.transform.position);
		Assert.True (onWall.activeSelf);
	}

	[Fact]
	public void ScruggWalksUpAndHurtsThePlayer ()
	{
		Scrugg s = Place (0, 0, 10);
		Player.ScruggSpeed = 2.5f;
		Run ("wait 1");
		// At 2.5 units per second for one second the scrugg walks from z 10 to 7.5.
		Assert.Equal (7.5f, s.transform.position.z, 0.1f);
		Assert.True (s.GetComponent<Animator> ().GetBool ("Walking"));
		Run ("wait 2.6");
		Assert.True (Player.health < 100);
		Assert.True (s.GetComponent<Animator> ().GetBool ("Attacking"));
		Assert.Contains ("sound: player hurt", log.ToString ());
	}

	[Fact]
	public void AttackTimerResetsOutOfRange ()
	{
		Scrugg s = Place (0, 0, 3);
		// Walking out of range for one frame and back resets the attack timer, so the next 0.4 s
		// deal no damage.
		Run ("wait 0.4");
		s.transform.position = new Vector3 (0, 0, 10);
		Run ("wait 0.02");
		s.transform.position = new Vector3 (0, 0, 3);
		Run ("wait 0.4");
		Assert.Equal (100, Player.health);
		Run ("wait 0.2");
		// After 0.6 s back in range the first hit costs about 8 health.
		Assert.Equal (92, Player.health, 0.5f);
	}

	[Fact]
	public void GameOverSavesABetterScoreAndReturnsToTheMenu ()
	{
		Place (0, 0, 2);
		Player.kills = 5;
		Player.health = 1;
		Run ("wait 1");
		Assert.Contains ("game over shown, weapon hidden, crosshair hidden", Host.Look ());
		// After game over the fields l, m and f on the manager are all disabled.
		Assert.False (Manager.l.enabled || Manager.m.enabled || Manager.f.enabled);
		Run ("wait 2.6");
		Assert.Equal ("menu: HIGH SCORE:  5; cursor shown", Host.Look ());
	}

	[Fact]
	public void GameOverKeepsAHigherSavedScore ()
	{
		PlayerPrefs.SetInt ("HighScore", 9);
		Place (0, 0, 2);
		Player.kills = 5;
		Player.health = 1;
		Run ("wait 4");
		Assert.Equal ("menu: HIGH SCORE:  9; cursor shown", Host.Look ());
	}

	[Fact]
	public void MovingFollowsFacingAndDeflection ()
	{
		Begin ("wait 0.02", "axis Vertical 1", "wait 1");
		// Full forward input for one second moves the player 6 units.
		Assert.Equal (6, Me.position.z, 0.1f);
		Assert.True (GameObject.Find ("Crosshair").transform.localScale.x >= 1.5f);
		Run ("axis Vertical 0.5", "axis Mouse X 18", "wait 0.02", "axis Mouse X 0", "wait 1");
		Assert.Equal (1.5f, Me.position.x, 0.1f);
		Run ("axis Vertical 1", "axis Horizontal 1", "wait 1");
		// Full input on both axes still covers 6 units, not 6√2.
		Assert.Equal (6, Vector3.Distance (Me.position, new Vector3 (1.5f, 0, 6)), 0.1f);
	}

	[Fact]
	public void CrosshairShrinksWhenStill ()
	{
		Begin ("wait 0.02");
		GameObject.Find ("Crosshair").transform.localScale = new Vector3 (1.5f, 1.5f, 1);
		Run ("wait 0.2");
		Assert.True (GameObject.Find ("Crosshair").transform.localScale.x <= 0.75f);
	}

	[Fact]
	public void JumpLiftsAndLands ()
	{
		// Holding Jump for 0.2 s lifts the player above 0.5.
		Begin ("wait 0.02", "button Jump on", "wait 0.2", "button Jump off");
		Assert.True (Me.position.y > 0.5f);
		Run ("wait 1");
		Assert.Equal (0, Me.position.y);
		Assert.True (Me.GetComponent<CharacterMotor> ().grounded);
	}

	[Fact]
	public void LookingTurnsAndTiltsWithinSixtyDegrees ()
	{
		// Mouse X of 18 held for one frame turns the camera to face +x.
		Begin ("axis Mouse X 18", "wait 0.02", "axis Mouse X 0");
		Assert.Equal (1, Eye.forward.x, 0.01f);
		Run ("axis Mouse Y 1", "wait 1");
		// Looking up stops at 300 degrees, 60 above level, and looking down stops at 60.
		Assert.Equal (300, Eye.localEulerAngles.x, 0.1f);
		Run ("axis Mouse Y -1", "wait 1");
		Assert.Equal (60, Eye.localEulerAngles.x, 0.1f);
	}

	[Fact]
	public void RegenerationRefillsButNotAtZeroHealth ()
	{
		Begin ("wait 0.02");
		Player.health = Player.ammo = Player.grenadeEnergy = 50;
		Run ("wait 1");
		// From 50 each, one second regains 5 health, 13 ammo and 5 grenade energy.
		Assert.True (Vector3.Distance (new Vector3 (55, 63, 55), new Vector3 (Player.health, Player.ammo, Player.grenadeEnergy)) < 0.01f);
		Player.health = 0;
		Run ("wait 1");
		Assert.Equal (0, Player.health);
	}

	[Fact]
	public void HUDShowsThePlayersValues ()
	{
		Begin ("wait 0.02");
		Player.health = 40;
		Player.kills = 3;
		Run ("wait 0.02");
		// Health 40 reads 40.1 because one 0.02 s frame regains 5 × 0.02 = 0.1.
		Assert.StartsWith ("health 40.1 ammo 100.0 grenade 100.0 (sliders); kills 3 round 1 (texts)", Host.Look ());
		Assert.False (Cursor.visible);
	}
}
