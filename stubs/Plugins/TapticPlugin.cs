// Stand-in for the TapticPlugin (haptic feedback): an impact is only logged.
using UnityEngine;

namespace TapticPlugin
{
	public enum ImpactFeedback
	{
		Medium
	}

	public static class TapticManager
	{
		public static void Impact(ImpactFeedback feedback)
		{
			Debug.Log("TapticManager.Impact " + feedback);
		}
	}
}
