/*
 * Shows the saved high score in the object named HS and the cursor, then loads scene 1 or quits on
 * button calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {
	
	void Awake () {
        GameObject.Find("HS").GetComponent<Text>().text = "HIGH SCORE:  " + PlayerPrefs.GetInt("HighScore").ToString();
        Cursor.visible = true;
	}

    public void StartGame()
    {
        Application.LoadLevel(1);
    }

    public void Quit()
    {
        Application.Quit();
    }
	
}
