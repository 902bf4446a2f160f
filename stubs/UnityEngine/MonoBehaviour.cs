// Stand-in for Unity's UnityEngine.MonoBehaviour and Coroutine: Invoke and StartCoroutine run on the engine's frames (engine not available here).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal int steppedFrame;
		internal bool done;
	}
}
