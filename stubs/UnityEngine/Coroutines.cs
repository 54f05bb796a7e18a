// Stand-in for the Unity engine (not the engine itself): coroutines and what they yield.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// Resumes once Time.time has moved on by the seconds
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Resumes once the unscaled time has moved on by the seconds
	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	// Resumes at the end of the frame, after LateUpdate
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Something that completes later (a web request): a coroutine that yields it resumes once isDone.
	// Operations derive from it and override isDone.
	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get { return false; } }
	}

	// A running coroutine, as StartCoroutine returns it
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		// The method name when started by name (StopCoroutine(name) stops only those)
		internal string methodName;
		// What it last yielded, in which frame, and until when it waits for WaitForSeconds(Realtime)
		internal object waitFor;
		internal int frame;
		internal double until;
		internal bool done;
	}
}
