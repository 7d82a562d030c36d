/*
 * Copies the public simulate flag onto the attached Rigidbody2D's simulated state every frame.
 */
using UnityEngine;

public class PhysicsSimlateToggle : MonoBehaviour {

	public bool simulate;

	private Rigidbody2D physicsBody;

	void Start() {
		physicsBody = GetComponent<Rigidbody2D>();
	}
	void Update() {
		updateToggle();
	}

	void updateToggle() {
		// The property is assigned only when it differs from the flag.
		if (physicsBody.simulated != simulate) {
			physicsBody.simulated = simulate;
		}
	}
}
