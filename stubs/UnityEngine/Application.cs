// Stand-in for Unity's UnityEngine.Application, Debug, RuntimePlatform, SystemLanguage and AsyncOperation (engine not available here).
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, OSXWebPlayer, WindowsWebPlayer, IPhonePlayer, Android }

	public enum SystemLanguage { Japanese }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static bool isPlaying { get { return true; } }

		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		// Scenes load at the start of the next frame (Engine.Step).
		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { Engine.QueueLoad(name, true); return new AsyncOperation(); }
	}

	// Writes to standard error, so standard output stays the screen.
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}
}
