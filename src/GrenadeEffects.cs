/*
 * Runs on a spawned grenade. After two seconds it plays a sound, spawns an explosion, hides its
 * mesh and damages living enemies in range. Two seconds later it removes the explosion and itself.
 */
using UnityEngine;
using System.Collections;

public class GrenadeEffects : MonoBehaviour {
	public GameObject explosionPrefab;

	void Start()
	{
		StartCoroutine (Explosion (this.gameObject));
	}

	void Destruction (GameObject grenade)
	{
		foreach (GameObject scrugg in GameManager.scruggs) {
			if(scrugg != null) {
				// Squared distance under 30 means a radius of about 5.48 units, which avoids a
				// square root.
				float sqrDistance = (grenade.transform.position - scrugg.transform.position).sqrMagnitude;
				if (sqrDistance < 30f && (scrugg.GetComponent<Scrugg>().scruggState != Scrugg.ScruggState.dead)) {
					// Scruggs die outright and add one kill, while trolls take 100 damage and
					// grant their own kills through MonsterDamage.
					scrugg.GetComponent<Scrugg>().DEAD();
					Player.kills++;
				}
			}
		}
		foreach (GameObject troll in GameManager.trolls) {
			if (troll != null) {
				float sqrDistance = (grenade.transform.position - troll.transform.position).sqrMagnitude;
				if (sqrDistance < 30f && (troll.GetComponent<CaveTroll>().scruggState != CaveTroll.TrollState.dead)) {
					troll.GetComponent<CaveTroll>().MonsterDamage(100);
				}
			}
		}
			  

	}

	IEnumerator Explosion(GameObject grenade)
	{
		yield return new WaitForSeconds (2.0f);
		BaseSoundController.Instance.PlaySoundByIndex (5, Vector3.zero);
		GameObject explosion = Instantiate (explosionPrefab, grenade.transform.position, Quaternion.identity) as GameObject;
		// The mesh is hidden rather than the object destroyed, because this coroutine still runs
		// on it through the second wait.
		gameObject.GetComponent<MeshRenderer> ().enabled = false;
		Destruction (gameObject);
		yield return new WaitForSeconds(2.0f);
		Destroy (explosion);
		Destroy (gameObject);
	}
}
