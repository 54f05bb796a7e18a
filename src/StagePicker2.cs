/*
 * Horizontal, swipeable stage carousel. Init builds one card per stage from a prefab and lays them
 * out in a row. Setup scrolls to the player's stage, and Unlock plays a scroll-and-unlock
 * sequence. Drags move the row directly, and on release the row eases to the nearest card through
 * Update while free is set. pos mirrors the row's anchored position, and index and lastIndex track
 * which card is shown.
 */
using DigIt;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StagePicker2 : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	//For the stage picker
	public RectTransform rTRN = null;
	[HideInInspector]
	public List<StageScript> stageSections = new List<StageScript>();
	public GameObject prefab;

	/// <summary>
	/// Projects where a fling would land when the card to snap to is chosen.
	/// </summary>
	float speedFactor = 13f;
	float speedX;

	float min;
	float max;

	float width;

	float margin;
	[HideInInspector]
	public int index;
	[HideInInspector]
	public int lastIndex;
	[HideInInspector]
	public bool free = false;

	public Button leftButton;
	public Button rightButton;
	public Button closeButton;

	/// <summary>
	/// Converts screen-pixel drag deltas into container units.
	/// </summary>
	float scale;
	float aimPosX;
	float fromPosX;
	float fromTime;
	float scrollDuration;

	Vector2 pos;

	/// <summary>
	/// Old cards are destroyed first so repeated calls don't stack them. The prefab is active only
	/// while it is cloned, so the copies start active.
	/// </summary>
	public void Init()
	{
		for (int j = 0; j < stageSections.Count; j++)
		{
			Destroy(stageSections[j].gameObject);
		}
		stageSections.Clear();

		prefab.SetActive(true);

		IEnumerable<LocalDB.Stage> stages = GameManager.instance.localDB.GetStages();

		//find total stage amount
		int stageAmount = 0;
		foreach (LocalDB.Stage s in stages)
		{
			stageAmount++;
		}

		//Set the stage row base width
		Vector2 size = rTRN.sizeDelta;
		float containerWidth = (StageView.instance.transform as RectTransform).rect.width;
		float prefabWidth = (prefab.transform as RectTransform).rect.width;
		// The margin centers one card. With a 1000-wide container and 600-wide cards, margin is
		// 200 and spacing 100, so three stages make a row 3*600 + 2*100 + 2*200 = 2400 wide, and
		// card i sits at 200 + i*700.
		margin = (containerWidth - prefabWidth) / 2;
		float spacing = margin / 2;
		size.x = prefabWidth * stageAmount + spacing * (stageAmount - 1) + margin * 2;
		rTRN.sizeDelta = size;

		//Calc the screen scale factor
		scale = containerWidth / Screen.width;
		Debug.Log("scale:" + scale);

		//Instantite all the stage dividers
		int i = 0;
		foreach (LocalDB.Stage s in stages)
		{
			// At most 12 cards are created.
			if (i >= 12)
				break;

			GameObject o = Instantiate(prefab, transform);
			o.name = "stage" + i;
			StageScript stageScript = o.GetComponent<StageScript>();

			Theme theme;

			// A theme index past the pack's list falls back to the first theme.
			if (s.theme_index < GameManager.instance.themePack.themeList.Count)
			{
				theme = GameManager.instance.themePack.themeList[s.theme_index];
			}
			else
			{
				Debug.Log("theme index was out of range");
				theme = GameManager.instance.themePack.themeList[0];
			}

			stageScript.Setup(s.id, (i + 1), s.title, theme, s);
			stageSections.Add(stageScript);

			RectTransform rts = stageSections[i].transform as RectTransform;
			float posX = margin + i * (prefabWidth + spacing);

			rts.anchoredPosition = Vector2.right * posX;

			bool isLocked = GameManager.instance.localDB.IsStageLocked(s.id);
			bool needAppUpdate = false;
			int secondsTilRelease = 0;

			// The release and app-version checks apply only to stages whose data string is longer
			// than 2 characters; failing either one locks the stage.
			if (s.stagedata != null && s.stagedata.Length > 2)
			{
				if (s.IsReleased() == false)
				{
					isLocked = true;
					secondsTilRelease = s.SecondsTilRelease();
				}

				if (s.NeedToUpdateAppVersion())
				{
					isLocked = true;
					needAppUpdate = true;
				}
			}

			stageSections[i].Init(isLocked, needAppUpdate, secondsTilRelease);

			// For players who aren't beta testers, the first stage still waiting for release is
			// shown, locked, and no later cards are made.
			if (secondsTilRelease > 0 && GameManager.instance.localDB.isBetaTester == false)
			{
				break;
			}

			i++;
		}

		prefab.SetActive(false);
	}

	public void Setup()
	{
		//Find currenty released stage
		int trueStage = GameManager.instance.localDB.GetStageIDforLevel(GameManager.instance.playerData.level_id);
		// If no stage is found for the level, index keeps its previous value.
		if(trueStage > 0)
		{
			index = trueStage - 1;
		}

		width = rTRN.rect.width;
		pos = rTRN.anchoredPosition;

		// A stage past the listed ones is rejected, and the view stays where it is.
		if (index >= stageSections.Count)
		{
			Debug.Log("Stage index " + trueStage + " does not exist, for level id: " + GameManager.instance.playerData.level_id);
			return;
		}

		//scroll to the right stage
		pos.x = -stageSections[index].rTRN.anchoredPosition.x + margin;

		// Puts the card at the margin: for a card at 900 with margin 200, the row offset is -700.
		rTRN.anchoredPosition = pos;
		UpdateButtons();
		lastIndex = index;
		aimPosX = pos.x;

		for (int i = 0; i < stageSections.Count; i++)
		{
			if (i != index)
				stageSections[i].HideNow();
		}

		stageSections[index].ShowNow();
	}

	/// <summary>
	/// Setup runs first to set width and pos. Then index is forced to the unlocked stage, the row
	/// is placed on the card before it and the buttons are hidden. Unlock_CR then scrolls across
	/// and unlocks the card. A stageID under 1 stops right after Setup.
	/// </summary>
	public void Unlock(int stageID)
	{
		Setup();

		int unlockIndex = stageID - 1;
		index = unlockIndex;
		lastIndex = unlockIndex;
		free = false;

		if (unlockIndex < 0)
		{
			return;
		}

		//Move stage behind, or stay on the first stage, which has none
		pos.x = -(stageSections[Mathf.Max(0, unlockIndex - 1)].rTRN.anchoredPosition.x - margin);
		rTRN.anchoredPosition = pos;

		if (leftButton != null)
			leftButton.gameObject.SetActive(false);
		if (rightButton != null)
			rightButton.gameObject.SetActive(false);
		if (closeButton != null)
			closeButton.gameObject.SetActive(false);

		for (int i = 0; i < stageSections.Count; i++)
		{
			if (i != index)
				stageSections[i].HideNow();
		}

		//Start the sequence
		StopCoroutine("Unlock_CR");
		// Stopping by name first makes a second call restart the sequence rather than run two at
		// once.
		StartCoroutine("Unlock_CR", unlockIndex);
	}

	IEnumerator Unlock_CR(int stageIndex)
	{
		yield return new WaitForSeconds(0.5f);

		ScrollToIndex(stageIndex);

		yield return new WaitForSeconds(1.2f);//Time to scroll

		//Unlock stage
		stageSections[stageIndex].Unlock();

		UpdateScroll();

		free = true;
	}

	#region handle touch

	public void OnBeginDrag(PointerEventData eventData)
	{
		free = false;
		speedX = 0;
		UpdateScroll();
	}

	public void OnDrag(PointerEventData data)
	{
		free = false;
		// Smoothed speed, 70% old and 30% new: from 10 with a delta of 20 at scale 1, it becomes
		// 13.
		speedX = 0.7f * speedX + 0.3f * data.delta.x * scale;
		pos.x += data.delta.x * scale;
		UpdateScroll();
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		free = true;

		// Picks the card whose snap offset (margin minus its x) is closest to the row offset
		// projected ahead by 13 times the speed. If none is within 10000, index stays.
		float minimalDistance = 10000;
		int closestIndex = index;

		for (int i = 0; i < stageSections.Count; i++)
		{
			float distance = Mathf.Abs((stageSections[i].rTRN.anchoredPosition.x - margin) + pos.x + speedFactor * speedX);
			if (distance < minimalDistance)
			{
				minimalDistance = distance;
				closestIndex = i;
			}
		}

		ScrollToIndex(closestIndex);
	}

	public void ScrollToIndex(int toIndex)
	{
		index = toIndex;
		fromPosX = pos.x;
		fromTime = Time.time;

		aimPosX = margin - stageSections[index].rTRN.anchoredPosition.x;
		// Longer scrolls take only a little longer: 700 units gives 0.2 + 0.01*sqrt(700), about
		// 0.46 seconds.
		scrollDuration = 0.2f + 0.01f * Mathf.Sqrt(Mathf.Abs(fromPosX - aimPosX));
		free = true;
	}

	#endregion handle touch


	void Update()
	{
		// While free, the row eases out from fromPosX. Once time is up it is pinned to aimPosX and
		// the buttons are updated, and this repeats each frame until a drag clears free.
		if (free)
		{
			float elapsedTime = Time.time - fromTime;
			if (elapsedTime < scrollDuration)
			{
				pos.x = RSLerp.EaseOutCubic(fromPosX, aimPosX, elapsedTime, scrollDuration); ;
				UpdateScroll();
			}
			else
			{
				pos.x = aimPosX;
				rTRN.anchoredPosition = pos;
				UpdateButtons();
			}
		}
	}

	void UpdateScroll()
	{
		rTRN.anchoredPosition = pos;

		// When index has moved, the old card's Hide and the new card's Show are called.
		if (index != lastIndex)
		{
			stageSections[lastIndex].Hide();
			stageSections[index].Show();
			lastIndex = index;
		}
	}

	//Buttons
	void UpdateButtons()
	{
		// Arrows appear only where a neighbouring card exists.
		if (rightButton != null)
			rightButton.gameObject.SetActive(index < stageSections.Count - 1);
		if (leftButton != null)
			leftButton.gameObject.SetActive(index > 0);
		if (closeButton != null)
			closeButton.gameObject.SetActive(true);
	}

	public void LeftButtonTapped()
	{
		index = Mathf.Max(0, index - 1);
		ScrollToIndex(index);
		UpdateButtons();
	}

	public void RightButtonTapped()
	{
		index = Mathf.Min(stageSections.Count - 1, index + 1);
		ScrollToIndex(index);
		UpdateButtons();
	}
}
