/*
 * Drives a melee enemy that chases the object named "PLAYER" with a NavMeshAgent, attacks within 5
 * units, and dies when its health runs out. Update picks the state each frame, Hurting deals hits,
 * and AnimationStates mirrors the state into Animator bools. MonsterDamage is called from outside,
 * for example by grenades.
 */
using UnityEngine;
using System.Collections;

public class CaveTroll : MonoBehaviour {
	public enum TrollState
	{
		attacking,
		walking,
		dead
	}

	private NavMeshAgent AI;
	private GameObject player;
	private Animator anim;
	public TrollState scruggState = TrollState.walking;
	private float attackCounter;
	public float health;


	void Awake()
	{
		health = 200f;
		AI = this.GetComponent<NavMeshAgent> ();
		anim = this.GetComponent<Animator> ();
		player = GameObject.Find ("PLAYER");

	}

	void Update()
	{
		if (AI != null) {
			// Speed follows the shared static value, so every troll speeds up together when
			// Player.ScruggSpeed changes.
			AI.speed = Player.ScruggSpeed;
		}
		AnimationStates ();
		// Animation is set before this return so a dead troll still shows its death pose; the
		// agent is destroyed on death, so SetDestination must not run after it.
		if (scruggState == TrollState.dead || Player.health < 0) {
			return;
		}
		AI.SetDestination (player.transform.position);
		if (Vector3.Distance (transform.position, player.transform.position) <= 5) {
			Hurting ();
			scruggState = TrollState.attacking;
		} else {
			// Leaving range resets the timer, so a hit needs 1.5 seconds of unbroken contact.
			attackCounter = 0;
			scruggState = TrollState.walking;
		}
	}

	void Hurting()
	{
		attackCounter += Time.deltaTime;
		// At 60 fps, deltaTime is about 0.0167, so roughly 90 frames in range pass before each
		// 20-point hit.
		if (attackCounter > 1.5f) {
			Player.health -= 20f;
			attackCounter = 0;
			BaseSoundController.Instance.PlaySoundByIndex (3, Vector3.zero);
			if (Player.health < 0) {
				StartCoroutine(GameObject.Find ("GAME Manager").GetComponent<GameManager> ().EndGame ());
			}
		}

	}

	public void MonsterDamage (int healthlost)
	{
		health -= healthlost;
		// Starting from 200, two grenade blasts of 100 each bring health to 0 and kill the troll.
		if (health <= 0) {
			
			scruggState = TrollState.dead;
			Player.kills += 10;
			StartCoroutine (DestroyBody (gameObject));
			BaseSoundController.Instance.PlaySoundByIndex (4, transform.position);
			Destroy (GetComponent<CapsuleCollider> ());
			Destroy (AI);
		}
	}

	void AnimationStates()
	{
		switch (scruggState) 
		{
		case TrollState.attacking:
			anim.SetBool ("Walking", false);
			anim.SetBool ("Attacking", true);
			anim.SetBool ("Dead", false);
			break;
		case TrollState.walking:
			anim.SetBool ("Walking", true);
			anim.SetBool ("Attacking", false);
			anim.SetBool ("Dead", false);
			break;
		case TrollState.dead: 
			anim.SetBool ("Walking", false);
			anim.SetBool ("Attacking", false);
			anim.SetBool ("Dead", true);
			break;		
		}
	}

	/// <summary>
	/// The 15-second wait keeps the body and death animation visible before the object is removed.
	/// </summary>
	IEnumerator DestroyBody (GameObject monster)
	{
		yield return new WaitForSeconds (15f);
		Destroy (monster);
	}





}
