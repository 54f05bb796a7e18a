using UnityEngine;
using Xunit;

// The LevelPicker scene saves the level its slider sets, and Play loads the Main scene.
public class LevelPickerTests
{
	[Fact]
	public void The_slider_saves_the_level_and_Play_loads_Main()
	{
		Player player = Game.Launch("--scene", "LevelPicker");
		LevelPicker picker = Player.Find<LevelPicker>("LevelPicker");
		Assert.Equal("关卡 1", picker.label.text);

		// 260 of the slider's 800 pixels move it by 6.2 of its 19 steps
		player.Move("drag Slider 260");
		Assert.Equal("关卡 7", picker.label.text);

		player = Player.Launch(player.options);
		picker = Player.Find<LevelPicker>("LevelPicker");
		Assert.Equal(7f, picker.slider.value, 0);
		Assert.Equal("关卡 7", picker.label.text);

		player.Move("tap PlayButton");
		player.Wait(0.5f);
		Assert.Equal("Main", EngineHost.SceneName);
		Assert.True(Game.Showing(MainView.instance));
	}
}
