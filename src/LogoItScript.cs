/*
 * Logo obstacle that reports itself to MainView every frame and keeps unit scale after setup.
 */
using UnityEngine;
using DigIt;

public class LogoItScript : ObstacleScript
{
	void Update() {
		MainView.instance.UpdateLogoIt(this.gameObject);
	}

	public override void Setup(Obstacle obstacle, int index) {
		base.Setup(obstacle, index);

 	transform.localScale = Vector3.one * 1f;
	}
}
