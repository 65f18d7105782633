/*
 * Throws a grenade prefab forward from the main camera when F is pressed and the shared grenade
 * energy is full, spending all of it.
 */
using UnityEngine;

public class Grenade : MonoBehaviour {

	public GameObject grenadePrefab;

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.F) && Player.grenadeEnergy >= 100) {
			ThrowGrenade ();
		}
	}

	void ThrowGrenade()
	{
		Player.grenadeEnergy = 0f;
		GameObject grenade = Instantiate(grenadePrefab, Camera.main.transform.position, Quaternion.identity) as GameObject;
		grenade.GetComponent<Rigidbody>().AddRelativeForce(Camera.main.transform.forward* 400f);
	}
}
