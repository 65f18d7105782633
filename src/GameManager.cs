/*
 * Runs the endless wave loop. Each round spawns a growing batch of scruggs at random points up to
 * 40 units from the player on x and z, and adds trolls once the wave size passes 13. It then waits
 * two seconds, raises the round, wave size and scrugg speed, and starts the next round. Each
 * monster is placed by StuckCheck and shown with a short spawn effect. The static gameManager,
 * scruggs and trolls fields are only set in Start. EndGame saves a new high score, freezes the
 * player and reloads scene 0 after three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

    public static GameManager gameManager;
    /// <summary>
    /// Upper bound in seconds of the random pause between two scrugg spawns; RoundWait lowers it by
    /// 0.05 each round.
    /// </summary>
    private float maxRange = 3;

    /// <summary>
    /// Wave size; ScruggHunting spawns number + 1 scruggs, so the first round, with 1, spawns 2 and
    /// the next, with 3, spawns 4.
    /// </summary>
    public int number = 1;
    public static List<GameObject> scruggs;
    public static List<GameObject> trolls;
    public CharacterMotor m;
    public FPSInput f;
    public MouseLook l;

    public GameObject gameover;
    public GameObject weapon;
    public GameObject crosshair;
    public GameObject scrugg;
    public GameObject player;
    public GameObject troll;
    public GameObject spawn;



	void Start () {
        gameManager = this;
        scruggs = new List<GameObject>();
        trolls = new List<GameObject>();
        StartCoroutine(ScruggHunting());
      
	}

    IEnumerator ScruggHunting()
    {
       
        for (int i = 0; i <= number; i++)
        {
            // Spawns at height 50; StuckCheck then casts a ray straight down from there to set the
            // final position.
            GameObject scruggX =
               Instantiate(scrugg,
               new Vector3(Random.Range(player.transform.position.x - 40, player.transform.position.x + 40), 50, Random.Range(player.transform.position.z - 40, player.transform.position.z + 40)),
               Quaternion.identity)
               as GameObject;
            scruggs.Add(scruggX);
            StuckCheck(scruggX);

            yield return new WaitForSeconds(Random.Range(0.01f, maxRange));

            
        }

        // Random.Range on ints excludes its upper bound and SpawnTroll spawns x + 1, so a wave of
        // 15 to 19 gets 1 to 3 trolls and a wave of 30 or more gets 1 to 5.
        if (number > 13)
        {
            if (number < 14)
                SpawnTroll(Random.Range(0, 2));
            else if (number < 20)
                SpawnTroll(Random.Range(0, 3));
            else if (number < 30)
                SpawnTroll(Random.Range(0, 4));
            else
                SpawnTroll(Random.Range(0, 5));
        }

        // Starting the next round only after every spawn of this one chains the rounds one after
        // another.
        StartCoroutine(RoundWait());
       

    }

    private void SpawnTroll(int x)
    {
        for (int i = 0; i <= x; i++)
        {
            GameObject trollx =
              Instantiate(troll,
              new Vector3(Random.Range(player.transform.position.x - 40, player.transform.position.x + 40), 50, Random.Range(player.transform.position.z - 40, player.transform.position.z + 40)),
              Quaternion.identity)
              as GameObject;
            StuckCheck(trollx);
            trolls.Add(trollx);
        }
    }

    IEnumerator RoundWait()
    {
        yield return new WaitForSeconds(2);
        Player.round++;
        number += 2;
        Player.ScruggSpeed += 0.35f;
        maxRange -= 0.05f;

        StartCoroutine(ScruggHunting());
    }

    /// <summary>
    /// A Wall-tagged hit below moves the monster 30 units along x and z and drops it to y = 0. Any
    /// other hit drops it straight down, and with no hit it stays at spawn height.
    /// </summary>
    void StuckCheck (GameObject monster)
    {
        RaycastHit hit;

        Ray ray = new Ray(monster.transform.position, -Vector3.up);
        if(Physics.Raycast(ray,out hit))
        {
            if(hit.collider.gameObject.tag== "Wall")
            {
                monster.transform.position = new Vector3(monster.transform.position.x + 30, 0, monster.transform.position.z + 30);
            }
            else
                monster.transform.position = new Vector3(monster.transform.position.x, 0, monster.transform.position.z );
        }
        monster.SetActive(true);

        StartCoroutine(spawnEffect(monster));

        
    }

    IEnumerator spawnEffect(GameObject monster)
    {
        GameObject spawneffect = Instantiate(spawn, monster.transform.position, Quaternion.identity) as GameObject;
        yield return new WaitForSeconds(1.5f);
        Destroy(spawneffect);
    }

    public IEnumerator EndGame()
    {
        // GetInt returns 0 when no HighScore key is saved yet, so any positive kill count becomes
        // the first high score.
        if (PlayerPrefs.GetInt("HighScore") < Player.kills)
            PlayerPrefs.SetInt("HighScore", Player.kills);

        gameover.SetActive(true);
        weapon.SetActive(false);
        crosshair.SetActive(false);
        // Disabling look, motor and input stops the player from aiming or moving while the
        // game-over screen shows.
        l.enabled = false;
        m.enabled = false;
        f.enabled = false;

        yield return new WaitForSeconds(3);
        Application.LoadLevel(0);
    }
}
