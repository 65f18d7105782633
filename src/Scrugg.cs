/*
 * Drives one scrugg. Its NavMeshAgent chases the object named PLAYER at the shared
 * Player.ScruggSpeed, and within 3.5 units it deals 8 damage for each half second spent in range.
 * The state field sets the animator's Walking, Attacking and Dead flags every frame. DEAD, called
 * from Weapon, stops the chase, strips sphere colliders from the limbs after 0.1 seconds and
 * destroys the body 15 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scrugg : MonoBehaviour {

    public enum ScruggState { attacking, walking, dead };

    private NavMeshAgent AI;
    private GameObject player;
    private Animator anim;
    public ScruggState scruggState = ScruggState.walking;
    /// <summary>
    /// Counts spine hits from Weapon; the second one kills the scrugg.
    /// </summary>
    public int spineLoss;
    /// <summary>
    /// Seconds spent in attack range since the last hit dealt or since re-entering range.
    /// </summary>
    private float attackCounter;
    public GameObject[] limb;


	void Start () {
        AI = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        player = GameObject.Find ("PLAYER");
	}
	
	void Update () {
        // The check is needed because DEAD destroys the agent while Update keeps running for the
        // death animation.
        if (AI != null)
            AI.speed = Player.ScruggSpeed;

        AnimationStates();

        // After death, or once player health is below zero, the animator is still updated but
        // chasing and attacking stop.
        if (scruggState == ScruggState.dead || Player.health < 0)
            return;

        AI.SetDestination(player.transform.position);

        if (Vector3.Distance(transform.position, player.transform.position) <= 3.5f)
        {
            Hurting();
            scruggState = ScruggState.attacking;
        }
        else
        {
            // Leaving range resets the timer, so a full half second in range is needed before the
            // next hit.
            attackCounter = 0;
            scruggState = ScruggState.walking;
        }
	}

    void Hurting()
    {        
        attackCounter += Time.deltaTime;
        // Example: at 60 frames per second the counter passes 0.5 after 31 frames, so damage lands
        // about twice a second.
        if (attackCounter > 0.5)
        {
            Player.health -= 8;
            attackCounter = 0;
            BaseSoundController.Instance.PlaySoundByIndex(3, Vector3.zero);

            if ( Player.health < 0)
            {
                // Ends the game through the GameManager on the object named GAME Manager.
                StartCoroutine(GameObject.Find("GAME Manager").GetComponent<GameManager>().EndGame());
            }
        }
    }

    void AnimationStates()
    {
        switch (scruggState)
        {
            case ScruggState.attacking:
                anim.SetBool("Walking", false);
                anim.SetBool("Attacking", true);
                anim.SetBool("Dead", false);
                break;
            case ScruggState.walking:
                anim.SetBool("Walking", true);
                anim.SetBool("Attacking", false);
                anim.SetBool("Dead", false);
                break;
            case ScruggState.dead:
                anim.SetBool("Walking", false);
                anim.SetBool("Attacking", false);
                anim.SetBool("Dead", true);
                break;
        }
    }

    public void DEAD()
    {
        BaseSoundController.Instance.PlaySoundByIndex(2, Vector3.zero);
        scruggState = ScruggState.dead;
        StartCoroutine(RemoveColliders(this.gameObject));
        Destroy(AI);

    }

    IEnumerator RemoveColliders(GameObject monster)
    {
        yield return new WaitForSeconds(0.1f);

        if (monster == null)
            yield break;

        // Reads limb from the scrugg's own component so that sphere colliders are removed from
        // each listed part.
        GameObject[] bodyParts = monster.GetComponent<Scrugg>().limb;

        foreach (GameObject part in bodyParts)
        {
            if (part.GetComponent<SphereCollider>() != null)
                Destroy(part.GetComponent<SphereCollider>());
        }

        StartCoroutine(DestroyBody(monster));
    }

    IEnumerator DestroyBody(GameObject monster)
    {
        yield return new WaitForSeconds(15);
        Destroy(monster);

    }
}
