/*
 * Loads a JSON string table from Resources once, in Awake, and looks up text by key. The lookup
 * can format the text with up to four arguments through string.Format. The static constants are
 * shared separators, such as SLASH in AssetLoader's bundle path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class LanguageManager : SingletonMonoBehaviour<LanguageManager>
{
	protected IDictionary _lang;

	public static string BR = "\n";
	public static string SPACE = "  ";
	public static string PIPE = "-";
	public static string SLASH = "/";
	public static string WAVE = "〜";
	public static string COLON = ":";
	public static string ARROW = "→";
	public static string MULTIPLY = "×";
	public static string DELIMITER = "・";
	public static string PLUS = "+";
	public static string PER = "%";
	public static string ZERO = "0";

	void Awake()
	{
		_init ();
	}

	/// <summary>
	/// A missing key returns an empty string. The table must already be loaded by _init; unlike
	/// exist, this does not check for null.
	/// </summary>
	public string lang(string key)
	{
		if(!_lang.Contains(key)){
			return string.Empty;
		}
		return (string)_lang[key];
	}

	/// <summary>
	/// Arguments go through ToString before formatting, so a null argument throws. A missing key
	/// formats an empty string and returns empty.
	/// </summary>
	public string lang(string key, object param1)
	{
		return string.Format(lang(key), param1.ToString());
	}

	public string lang(string key, object param1, object param2)
	{
		return string.Format(lang(key), param1.ToString(), param2.ToString());
	}

	public string lang(string key, object param1, object param2, object param3)
	{
		return string.Format(lang(key), param1.ToString(), param2.ToString(), param3.ToString());
	}

	public string lang(string key, object param1, object param2, object param3, object param4)
	{
		return string.Format(lang(key), param1.ToString(), param2.ToString(), param3.ToString(), param4.ToString());
	}

	public bool exist(string key)
	{
		if (_lang == null) {
			return false;
		}
		return _lang.Contains (key);
	}

	/// <summary>
	/// Returns at once if the table is already loaded, so repeated calls do not reload it.
	/// </summary>
	protected void _init(){
		if(_lang != null)
		{
			return ;
		}

		SystemLanguage lang = Application.systemLanguage;

		switch (lang) {
		case SystemLanguage.Japanese:
		default:
			lang = SystemLanguage.Japanese;
			break;
		}
		string path;
		switch (lang) {
		case SystemLanguage.Japanese:
			path = "Lang/ja";
			break;
		default:
			path = "Lang/ja";
			break;
		}
		// The resource text must deserialize to a JSON object whose values are strings, because
		// lang casts each value to string.
		TextAsset ta = (TextAsset)Instantiate(Resources.Load(path));
		_lang = (IDictionary)Json.Deserialize(ta.text);
	}
}
