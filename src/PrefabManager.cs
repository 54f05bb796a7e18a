/*
 * Caches prefabs loaded from Resources by name, so repeated lookups reuse the first loaded object.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabManager : MonoBehaviour {
	public static PrefabManager instance;
	Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	void Awake () {
        instance = this;
    }

	GameObject LoadPrefab(string name) {
		GameObject prefab = Resources.Load<GameObject>(name);
		if(prefab == null){
			return null;
		}
		return prefab;
	}

	public GameObject getPrefab(string name) {
		if(prefabs.ContainsKey(name))
			return prefabs[name];
		GameObject prefab = LoadPrefab(name);
		// Failed loads are not cached, so a missing name is retried on every call and keeps
		// returning null.
		if(prefab)
			prefabs[name] = prefab;
		return prefab;
	}
	public void preloadPrefabs(List<string> list){
		foreach (var name in list) {
			getPrefab(name);
		}
	}
	/// <summary>
	/// Only drops cache entries; it does not destroy anything already instantiated.
	/// </summary>
	public void unloadPrefabs(List<string> list){
		foreach (var name in list) {
			prefabs.Remove(name);
		}
	}
	public void clearCache(){
		prefabs.Clear();
	}
}
