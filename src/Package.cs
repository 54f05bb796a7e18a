/*
 * Reads a sync response from JSON. Any key that is absent, or a null node, leaves the defaults: no
 * last_sync and 0 for status and error.
 */
using SimpleJSON;

public class Package {
	public string last_sync;
	public int status = 0;
	public int error = 0;
	
	public Package( JSONNode json ) {
		if ( json != null ) {
			if ( json["last_sync"] != null ) {
				last_sync = (string)json["last_sync"];
			}
			if ( json["status"] != null ) {
				status = json["status"].AsInt;
			}
			if ( json["error"] != null ) {
				error = json["error"].AsInt;
			}
		}
	}
}
