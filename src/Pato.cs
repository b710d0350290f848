/*
 * Animation event hook: asks the parent Character to remove this Pato.
 */
using UnityEngine;

public class Pato : MonoBehaviour {

	// ------ ANIMATION EVENTS
	public void PatoyEndAnimation() {
		this.transform.parent.GetComponent<Character>().RemovePato();
	}
}
