using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gate before the terms page: a small multiplication, asked anew each time the gate opens.
/// </summary>
public class ParentalControl : MonoBehaviour
{
	public Text question;
	public InputField answer;

	public System.Action OnSuccess;

	int result;

	void OnEnable()
	{
		NewQuestion();
	}

	void NewQuestion()
	{
		int a = Random.Range(2, 10);
		int b = Random.Range(2, 10);
		result = a * b;
		question.text = a + " x " + b + " = ?";
		answer.text = string.Empty;
	}

	public void Check()
	{
		int value;
		if(int.TryParse(answer.text, out value) && value == result)
		{
			gameObject.SetActive(false);
			if(OnSuccess != null) OnSuccess();
		}
		else
		{
			NewQuestion();
		}
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
