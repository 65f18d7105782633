/*
 * Fires the player's weapon. Each left click with at least 3 ammo spends 3, plays the shot
 * animation and sound, shows a 0.1 second muzzle flash and casts a ray from the screen centre. A
 * Troll-tagged hit goes to CaveTroll.MonsterDamage. Any other non-wall hit spawns blood for one
 * second, hides the struck part's renderer and applies limb damage. MonsterDamage hides linked
 * parts and kills the scrugg on a head or leg hit or a second spine hit.
 */
using UnityEngine;
using System.Collections;

public class Weapon : MonoBehaviour {

   
    private Animation weaponAnim;
    public GameObject bloodSplatPrefab;
    public GameObject muzzleFlash;


	void Awake () {
        weaponAnim = GetComponent<Animation>();
	}
	
	void Update () {
        // GetKeyDown is true only in the frame the button goes down, so holding it fires a single
        // shot.
        if (Input.GetKeyDown(KeyCode.Mouse0) && Player.ammo >= 3)
        {
            Player.ammo -= 3;
            weaponAnim.Play("Weapon2");
            StartCoroutine(MuzzleFlash());
            BaseSoundController.Instance.PlaySoundByIndex(0,this.gameObject.transform.position);
            DestroyBodyPart();
        }
	
	}

    IEnumerator MuzzleFlash()
    {
        muzzleFlash.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        muzzleFlash.SetActive(false);
    }

    void DestroyBodyPart()
    {
        // Viewport point (0.5, 0.5) is the centre of the main camera's view.
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));       
        RaycastHit hit;

        // Only colliders on layers 9, 10 and 12 are tested, up to 1000 units away; a Wall-tagged
        // hit absorbs the shot with no effect.
        int layerMask = (1 << 10) | (1 << 12) | (1 << 9);

        if (Physics.Raycast(ray, out hit, 1000, layerMask))
        {
            if (hit.collider.gameObject.tag == "Wall")
                return;

            if (hit.collider.gameObject.tag == "Troll")
            {
                BaseSoundController.Instance.PlaySoundByIndex(1, hit.collider.gameObject.transform.position);
                StartCoroutine(Blood(hit.point));
                hit.collider.gameObject.GetComponent<CaveTroll>().MonsterDamage(10);
            }
            else
            {
                BaseSoundController.Instance.PlaySoundByIndex(1, hit.collider.gameObject.transform.position);
                StartCoroutine(Blood(hit.point));
                MonsterDamage(hit.collider.gameObject);

                if (hit.collider.gameObject.GetComponent<SkinnedMeshRenderer>() != null)
                    hit.collider.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
            }
        }
    }

    void MonsterDamage(GameObject hitPart)
    {

        // Scrugg.limb needs at least 17 entries here. Hitting some limbs also hides the renderers
        // of the entries paired with them below.
        if (hitPart.transform.GetComponentInParent<Scrugg>() != null)
        {

            GameObject[] bodyParts = hitPart.transform.GetComponentInParent<Scrugg>().limb;

            if (hitPart == bodyParts[2])
                bodyParts[3].GetComponent<SkinnedMeshRenderer>().enabled = false;

            if (hitPart == bodyParts[7])
                bodyParts[1].GetComponent<SkinnedMeshRenderer>().enabled = false;
            if (hitPart == bodyParts[10])
                bodyParts[11].GetComponent<SkinnedMeshRenderer>().enabled = false;
            if (hitPart == bodyParts[15])
                bodyParts[9].GetComponent<SkinnedMeshRenderer>().enabled = false;
            if (hitPart == bodyParts[16])
            {
                bodyParts[11].GetComponent<SkinnedMeshRenderer>().enabled = false;
                bodyParts[10].GetComponent<SkinnedMeshRenderer>().enabled = false;
            }
            if (hitPart == bodyParts[8])
            {
                bodyParts[2].GetComponent<SkinnedMeshRenderer>().enabled = false;
                bodyParts[3].GetComponent<SkinnedMeshRenderer>().enabled = false;
            }
        }

        // A head or leg hit kills at once. The kill is counted only if the scrugg was not already
        // dead, so shooting a corpse adds nothing.
        if (hitPart.tag == "Head" || hitPart.tag == "Leg")
        {
            if(hitPart.transform.GetComponentInParent<Scrugg>().scruggState != Scrugg.ScruggState.dead)
                Player.kills++;
            Destroy(hitPart.transform.GetComponentInParent<NavMeshAgent>());
            hitPart.transform.GetComponentInParent<Scrugg>().DEAD();
            
        }

        if (hitPart.tag == "Spine")
        {
            // Example: the first spine hit sets spineLoss to 1 and nothing else happens. The
            // second makes it 2, kills the scrugg and counts a kill. Later hits find it dead and
            // count nothing.
            hitPart.transform.GetComponentInParent<Scrugg>().spineLoss++;
            if (hitPart.transform.GetComponentInParent<Scrugg>().spineLoss >= 2)
            {               
                if (hitPart.transform.GetComponentInParent<Scrugg>().scruggState != Scrugg.ScruggState.dead)
                {
                    hitPart.transform.GetComponentInParent<Scrugg>().DEAD();
                    Player.kills++;
                }

                Destroy(hitPart.transform.GetComponentInParent<NavMeshAgent>());
                
            }
        }
    }

    IEnumerator Blood (Vector3 position)
    {
        // The blood splat is placed at the exact ray hit point and removed after one second.
        GameObject blood = Instantiate(bloodSplatPrefab, position, Quaternion.identity) as GameObject;
        yield return new WaitForSeconds(1f);
        Destroy(blood);
    }
}
