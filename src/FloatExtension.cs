/*
 * Formats a score with one decimal below 1000 and as a truncated whole number from 1000 up, e.g.
 * 999.94 gives "999.9" and 1234.9 gives "1234".
 */
using UnityEngine;

public static class FloatExtension {

	public static string FormatScore( this float score ) {
    	if (score < 1000) {
    		return score.ToString("0.0");
    	} else {
	        return ((int)score).ToString();
        }
    }
}
