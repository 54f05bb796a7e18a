using UnityEngine;
using UnityEngine.UI;
using DigIt;

public class PopulateLevelCells : MonoBehaviour
{

	public GameObject prefab;
	public int cellNum;
	// Use this for initialization
	void Start() {
		Populate();
	}

	// Update is called once per frame
	void Update() {

	}

	void Populate() {

	}
}
