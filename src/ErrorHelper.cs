using System;
using UnityEngine;

/// <summary>
/// What happens after an error has been shown to the player.
/// </summary>
public static class ErrorHelper
{
	// Result code of a server under maintenance.
	public const int MAINTENANCE = -3000;

	/// <summary>
	/// Runs once the player has pressed OK on a request's error dialog. During maintenance nothing
	/// can be done, so the game goes back to the title instead of letting the caller retry;
	/// otherwise the caller's error callback gets the result.
	/// </summary>
	public static void error(int result, NetworkManager.ErrorHandler callback)
	{
		if (result == MAINTENANCE)
		{
			SingletonMonoBehaviour<NetworkManager>.Instance.finish();
			SingletonMonoBehaviour<SceneManager>.Instance.changeScene(SceneManager.first_scene_name);
			return;
		}

		if (callback != null)
		{
			callback(result);
		}
	}

	/// <summary>
	/// Shows message in an error window whose OK closes it.
	/// </summary>
	public static void Error(string message)
	{
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
			"type", WindowManager.TYPE_DEFAULT,
			"height", 180,
			"blackout", true,
			"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("error"),
			"body", message,
			"callbackOk", (Action)(() => {
				SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
			})
		));
	}
}
