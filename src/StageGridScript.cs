/*
 * Builds one stage section per stage from localDB under this object by cloning prefab. Sections
 * are numbered from 1, and each gets the theme at its theme_index, or theme 0 when that index is
 * past the end of the list. The template is hidden once all copies exist.
 */
using System.Collections.Generic;
using UnityEngine;
using DigIt;
using static LocalDB;

public class StageGridScript : MonoBehaviour
{

	public GameObject prefab;
	[HideInInspector]
	public int stageIndex = 0;

	void Start() {
		Populate();
	}
	
	// Update is called once per frame
	void Update() {
		
	}

	void Populate() {
		IEnumerable<Stage> stages = GameManager.instance.localDB.GetStages();

		int i = 0;
		foreach (Stage stage in stages) {
			GameObject temp = Instantiate(prefab, transform);
			temp.name = "stage"+i;
			StageSectionScript section_script = temp.GetComponent<StageSectionScript>();

			Theme theme;
			if (stage.theme_index < GameManager.instance.themePack.themeList.Count) {
				theme = GameManager.instance.themePack.themeList[stage.theme_index];
			} else {
				Debug.Log("theme index was out of range");
				theme = GameManager.instance.themePack.themeList[0];
			}

			section_script.Setup(stage.id, i+1, stage.title, theme, stage);
			i+=1;
		}
		prefab.SetActive(false);
    }
}
