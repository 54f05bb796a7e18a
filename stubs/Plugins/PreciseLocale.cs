// Stand-in for the PreciseLocale plug-in: the device region is the one the host sets.
using UnityEngine;

public static class PreciseLocale
{
	// Set by the host (the player's --region), e.g. "FR"; "" when none is set.
	public static string region = "";

	public static string GetRegion()
	{
		Debug.Log("PreciseLocale.GetRegion: " + region);
		return region;
	}
}
