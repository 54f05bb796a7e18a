// Stand-in for the Unity engine (not the engine itself): an animator that remembers its state and parameters.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		// For the host: the last state played (null before any)
		public string currentState { get; private set; }

		public void Play(string stateName) { currentState = stateName; }

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool b) && b; }
	}
}
