using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Example
{
	// Plays Unity's part: loads the boot scene, runs frames and passes the taps and typing of a user.
	public class Player
	{
		public Player()
		{
			Engine.Reset();
			Application.LoadLevel("FrameScene");
			Engine.Step();
		}

		public void Wait(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Engine.Step();
			}
		}

		public static string CurrentScene()
		{
			SceneManager manager = (SceneManager)UnityEngine.Object.FindObjectOfType(typeof(SceneManager));
			if (manager == null || !manager.is_activate)
			{
				return null;
			}
			return manager.current();
		}

		public bool Until(string scene, int frames = 3600)
		{
			for (int i = 0; i < frames; i++)
			{
				if (CurrentScene() == scene)
				{
					return true;
				}
				Engine.Step();
			}
			return CurrentScene() == scene;
		}

		// An object by name or path, or the one that holds the component of that class.
		public static GameObject Find(string name)
		{
			GameObject go = GameObject.Find(name);
			Type type = typeof(SceneManager).Assembly.GetType(name);
			if (go == null && type != null && type.IsSubclassOf(typeof(Component)))
			{
				Component component = (Component)UnityEngine.Object.FindObjectOfType(type);
				go = component == null ? null : component.gameObject;
			}
			int cut = name.LastIndexOf('/');
			if (go == null && cut > 0)
			{
				// Scene content that the code has not looked up yet: the missing scene would hold it.
				Transform child = Find(name.Substring(0, cut)).transform.Find(name.Substring(cut + 1));
				go = child == null ? null : child.gameObject;
			}
			if (go == null)
			{
				throw new ArgumentException("no object " + name);
			}
			return go;
		}

		public void Send(string name, string method, string arg = null)
		{
			GameObject go = Find(name);
			if (arg == null)
			{
				go.SendMessage(method);
			}
			else
			{
				go.SendMessage(method, arg);
			}
			Engine.Step();
		}

		// A tap on the screen itself, where no button is: the game sees the press in the next frame.
		public void Tap()
		{
			Engine.Touch();
			Engine.Step();
		}

		public void Input(string name, string text)
		{
			UIInput input = Find(name).GetComponent<UIInput>();
			input.value = text;
			Engine.Step();
		}

		public string Dump(string name = null)
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in name == null ? Engine.Roots : new[] { Find(name) })
			{
				Dictionary<GameObject, string> texts = new Dictionary<GameObject, string>();
				foreach (UILabel label in root.GetComponentsInChildren<UILabel>(true))
				{
					texts[label.gameObject] = " \"" + label.text + "\"";
				}
				foreach (UIInput input in root.GetComponentsInChildren<UIInput>(true))
				{
					texts[input.gameObject] = (texts.ContainsKey(input.gameObject) ? texts[input.gameObject] : "") + " [" + input.value + "]";
				}
				Dump(root.transform, 0, texts, sb);
			}
			return sb.ToString();
		}

		private static void Dump(Transform t, int depth, Dictionary<GameObject, string> texts, StringBuilder sb)
		{
			if (!t.gameObject.activeSelf)
			{
				return;
			}
			string text;
			texts.TryGetValue(t.gameObject, out text);
			sb.Append(new string(' ', depth * 2)).Append(t.name).Append(text).Append('\n');
			for (int i = 0; i < t.childCount; i++)
			{
				Dump(t.GetChild(i), depth + 1, texts, sb);
			}
		}
	}
}
