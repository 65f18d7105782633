using UnityEngine;

/// <summary>
/// Moves its object by inputMoveDirection, jumps when grounded, and falls onto the collider below.
/// </summary>
public class CharacterMotor : MonoBehaviour {

	public bool grounded;
	public Vector3 inputMoveDirection;
	public bool inputJump;
	private float walkSpeed = 6f;
	private float jumpSpeed = 5f;
	private float fallSpeed;

	void Update ()
	{
		if (grounded && inputJump)
			fallSpeed = -jumpSpeed;
		fallSpeed -= Physics.gravity.y * Time.deltaTime;
		Vector3 next = transform.position + inputMoveDirection * walkSpeed * Time.deltaTime - Vector3.up * fallSpeed * Time.deltaTime;

		// The ground is looked for from 1 above the feet; monsters (layers 10 and 12) are not stood on.
		RaycastHit hit;
		grounded = false;
		if (fallSpeed >= 0 && Physics.Raycast (new Ray (next + Vector3.up, -Vector3.up), out hit, 1, ~(1 << 10 | 1 << 12))) {
			next.y = hit.point.y;
			fallSpeed = 0;
			grounded = true;
		}
		transform.position = next;
	}
}
