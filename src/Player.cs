/*
 * Holds shared player values in statics that other scripts read and change, and resets them in
 * Awake. Each frame it regenerates health, ammo and grenade energy.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public static Player player;
	public static float health;
	public static float ammo;
	public static int kills;
	public static int round;
	public static float ScruggSpeed = 2.5f;
	public static float grenadeEnergy;

	void Awake()
	{
		player = this;
		health = 100;
		grenadeEnergy = 100;
		ammo = 100;
		kills = 0;
		round = 1;
		ScruggSpeed = 2.5f;
	}

	void Update()
	{
		HealthRegen ();
	}

	private void HealthRegen()
	{
		// Health regenerates only while above 0, so a dead player stays dead; values may end
		// slightly above 100.
		if (health < 100 && health > 0)
		{
			health += 5f * Time.deltaTime;
		}
		if (ammo < 100) {
			ammo += 13f * Time.deltaTime;
		}
		if (grenadeEnergy < 100) {
			// At 5 per second, an empty grenade meter takes 20 seconds to allow another throw.
			grenadeEnergy += 5f * Time.deltaTime;
		}
	}
}
