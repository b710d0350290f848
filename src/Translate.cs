using System.Collections;
using UnityEngine;

/// <summary>
/// Texts of the system language: Spanish for a Spanish system, English otherwise.
/// </summary>
public class Translate
{
	static Translate _instance;

	string language;
	Hashtable texts;

	public static Translate instance
	{
		get
		{
			string language = Application.systemLanguage == SystemLanguage.Spanish ? "es" : "en";
			if(_instance == null || _instance.language != language) _instance = new Translate(language);
			return _instance;
		}
	}

	Translate(string language)
	{
		this.language = language;
		TextAsset asset = Resources.Load<TextAsset>("Translations/" + language);
		if(asset != null) texts = asset.text.hashtableFromJson();
		if(texts == null) texts = new Hashtable();
	}

	/// <summary>
	/// An unknown key comes back as it is.
	/// </summary>
	public string GetParameter(string key)
	{
		if(texts.ContainsKey(key) && texts[key] != null) return texts[key].ToString();
		return key;
	}
}
