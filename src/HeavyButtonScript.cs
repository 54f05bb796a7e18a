/*
 * Builds a capsule-like button from two end cylinders and a middle cube sized from its obstacle
 * data. It is tinted a darker shade of the color MainView supplies for its index, and it reports
 * itself to MainView every LateUpdate.
 */
using UnityEngine;
using DigIt;

public class HeavyButtonScript : ObstacleScript
{
	public GameObject leftCylinder;
	public GameObject rightCylinder;
	public GameObject midCube;
	public int buttonIndex;

	// Use this for initialization
	void Start()
	{
	}

	void LateUpdate() {
	MainView.instance.UpdateButton(this.gameObject, buttonIndex);
	}

	public override void Setup(Obstacle obstacle, int index) {
		buttonIndex = index;
		base.Setup(obstacle, index);
		// Example: length 6 and radius 3 put the cylinders at x -3 and 3, each 6 wide, with a 6 by
		// 6 cube between them.
		leftCylinder.transform.localPosition = new Vector3(-0.5f * obstacle.length, 0f, 0f);
		leftCylinder.transform.localScale = new Vector3(2f * obstacle.radius, leftCylinder.transform.localScale.y, 2f * obstacle.radius);
		rightCylinder.transform.localPosition = new Vector3(0.5f * obstacle.length, 0f, 0f);
		rightCylinder.transform.localScale = new Vector3(2f * obstacle.radius, rightCylinder.transform.localScale.y, 2f * obstacle.radius);
		midCube.transform.localPosition = Vector3.zero;
		midCube.transform.localScale = new Vector3(obstacle.length, 2f * obstacle.radius, midCube.transform.localScale.z);

		Color c = MainView.instance.GetButtonColor(index);
		// Multiplying a Color scales alpha too, so the tint ends at 70 percent alpha as well as 70
		// percent brightness.
		c *= 0.7f;
		leftCylinder.GetComponent<Renderer>().material.color = c;
		rightCylinder.GetComponent<Renderer>().material.color = c;
		midCube.GetComponent<Renderer>().material.color = c;
	}
}
