/*
 * Screen that shows the stage carousel. Show rebuilds and positions the picker, then scrolls the
 * level list vertically to a remembered level button once the frame is laid out. Unlock rebuilds
 * the picker and runs its unlock sequence. ScrollToCell only stores the button for the next Show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DigIt;

public class StageView : ViewScript
{
	public static StageView instance;

	public StagePicker2 stagePicker;
#pragma warning restore 649

	LevelCellButtonScript levelButton;

	public override void Awake()
	{
		instance = this;
		base.Awake();
	}

	public override void Show()
	{
		base.Show();

		stagePicker.Init();
		stagePicker.Setup();

		StartCoroutine("ScrollToCell_CR");
	}

	public void Unlock(int stageID)
	{
		base.Show();

		stagePicker.Init();
		stagePicker.Unlock(stageID);
	}

	public void ScrollToCell(LevelCellButtonScript levelButton)
	{
		this.levelButton = levelButton;
	}

	IEnumerator ScrollToCell_CR()
	{
		// Waits until layout has placed the cells, so local positions are current.
		yield return new WaitForEndOfFrame();

		if (levelButton != null)
		{
			// Adds up the local y of the button, its grid and the stage object, then adds half the
			// visible height to center the cell. The total is clamped between minus the container
			// height and 0, and its negation becomes the offset.
			float cellPosY = levelButton.transform.localPosition.y;
			Debug.Log("levelButton position: " + cellPosY);
			Transform levelTransform = levelButton.transform.parent;
			cellPosY += levelTransform.localPosition.y;
			Debug.Log("levelGrid position: " + levelTransform.localPosition);

			Transform stageObjectTransform = levelTransform.parent;
			cellPosY += stageObjectTransform.localPosition.y;
			Debug.Log("stageObject position: " + (stageObjectTransform.localPosition + layout.padding.top * Vector3.up));

			Transform containerTransform = layout.transform;
			RectTransform containerRect = containerTransform as RectTransform;
			RectTransform bounds = containerTransform.parent as RectTransform;

			float height = bounds.rect.height;

			cellPosY += height / 2;
			cellPosY = Mathf.Max(cellPosY, -containerRect.rect.height);
			cellPosY = Mathf.Min(cellPosY, 0);
			Debug.Log("Cell position: " + -cellPosY);

			containerRect.anchoredPosition = Vector2.down * cellPosY;
		}
	}
}
