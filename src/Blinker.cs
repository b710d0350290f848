using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Graphic))]
public class Blinker : MonoBehaviour {

	[Tooltip("Times per seconds")]
	public float frecuency;

	private Color _oldColor;

	//We save the old color and start blinking.
	private void Start () {
		_oldColor = this.GetComponent<Graphic> ().color;
		// The period is 1/frecuency seconds, so 4 gives a toggle every 0.25 s. frecuency must be
		// above zero.
		InvokeRepeating ("BlinkSwitch", 1f / frecuency, 1f / frecuency);
	}

	//Each period, we check the actual color and then save the opposite on it. 
	//This way, we can turn on and off the blinking from the UI.
	private void BlinkSwitch () {
		Color currentColor = this.GetComponent<Graphic> ().color;
		// Only alpha flips between 0 and 1. Any alpha other than zero becomes zero, and the RGB
		// always comes from the color saved at start.
		this.GetComponent<Graphic>().color = new Color (_oldColor.r, _oldColor.g, _oldColor.b, currentColor.a == 0f ? 1f : 0f);
	}
}
