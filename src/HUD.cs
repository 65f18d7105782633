/*
 * Hides the cursor and, every frame, copies the static Player health, ammo, grenade energy, kills
 * and round into the HUD sliders and texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour {

    public Slider healthSlider;
    public Slider ammoSlider;
    public Slider grenadeSlider;
    public Text kills;
    public Text round;

	void Awake () {
        Cursor.visible = false;
	}
	
	void Update () {
        healthSlider.value = Player.health;
        ammoSlider.value = Player.ammo;
        grenadeSlider.value = Player.grenadeEnergy;
        kills.text = Player.kills.ToString();
        round.text = Player.round.ToString(); 
	}
}
