/*
 * Animation event hook: asks the parent Character to remove this Elly.
 */
using UnityEngine;

public class Elly : MonoBehaviour {

	// ------ ANIMATION EVENTS
	public void EllyEndAnimation() {
		this.transform.parent.GetComponent<Character>().RemoveElly();
	}
}
