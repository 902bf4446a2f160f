/*
 * Reads and writes on/off options for the se, bgm and push keys through DataManager, stored as the
 * text 1 or 0.
 */
using UnityEngine;

// ユーザーオプション
public class UserOption
{
	public static string SE = "se";
	public static string BGM = "bgm";
	public static string PUSH = "push";
	
	public static bool Get(string key)
	{
		// A key not yet saved is first stored as on, so every option defaults to true.
		if (!SingletonMonoBehaviour<DataManager>.Instance.exist(key)) {
			Set(key, true);
		}
		return __Flag(key);
	}
	
	public static void Set(string key, bool value)
	{
		string tmp;
		if (value) {
			tmp = "1";
		}else {
			tmp = "0";
		}
		SingletonMonoBehaviour<DataManager>.Instance.Save(key, tmp);
	}
	
	private static bool __Flag(string key)
	{
		string value = SingletonMonoBehaviour<DataManager>.Instance.Load(key).ToString();
		// Any saved value other than 1 reads as off.
		return value == "1";
	}
}
