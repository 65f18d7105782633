/*
 * Reads the movement axes, shapes them into a direction for the CharacterMotor, and passes on the
 * jump button. It also grows the UI crosshair while the grounded player moves and shrinks it
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (CharacterMotor))]
[AddComponentMenu("Character/FPS Input Controller")]

public class FPSInput : MonoBehaviour
{
	
	
	private CharacterMotor motor;
	public static bool isRunning;
	public static bool isWalking;
	[SerializeField] public RectTransform crosshair;

	void Start ()
	{
		isRunning = false;
	}
	
	void Awake ()
	{
		motor = GetComponent<CharacterMotor>();
	}
	
	void Update ()
	{
		Vector3 directionVector = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		if (directionVector != Vector3.zero && motor.grounded)
		{
			// The vector is normalized, then scaled by its length squared and capped at 1, so
			// diagonals aren't faster and small inputs move slowly: an input of (0.5, 0, 0)
			// becomes length 0.25.
			float directionLength = directionVector.magnitude;
			directionVector = directionVector / directionLength;
			directionLength = Mathf.Min(1, directionLength);
			directionLength = directionLength * directionLength;
			directionVector = directionVector * directionLength;

			// Scale changes at 5 per second and stops once past 1.5 or 0.75, so the last step can
			// overshoot either bound slightly.
			if (crosshair.localScale.x < 1.5)
			{
				crosshair.localScale = new Vector3(crosshair.localScale.x + (5 * Time.deltaTime), crosshair.localScale.y +  (5 * Time.deltaTime), crosshair.localScale.z);
			}
		}
		else
		{
			if (crosshair.localScale.x > .75)
			{
				crosshair.localScale = new Vector3(crosshair.localScale.x - (5 * Time.deltaTime), crosshair.localScale.y -  (5 * Time.deltaTime), crosshair.localScale.z);

			}
		}

		// Rotates the local input by the player's facing into world space; when airborne, the raw
		// axis vector passes through unshaped.
		motor.inputMoveDirection = transform.rotation * directionVector;
		motor.inputJump = Input.GetButton("Jump");
		

	}

}
