/*
 * Drives a launched game with tapped moves and checks the settings, shop and GDPR consent views.
 * Settings and consent are checked again after Player.Launch(player.options) starts over from the
 * same options, so only what the game stored carries over; the shop test checks that a purchase
 * which is never paid puts its button back as it was.
 */
using DigIt;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

// The settings toggles kept across launches, the shop's products and an unpaid purchase, the GDPR consent.
public class SettingsTests
{
	[Fact]
	public void Sound_music_and_vibration_turned_off_stay_off_after_a_relaunch()
	{
		// Coming back from the settings resumes the menu level, and its music
		Player player = Game.Launch();
		// Going to the settings and back home must leave the menu music playing again.
		player.Move("tap SettingsButton");
		player.Move("tap HomeButton");
		Assert.True(GameManager.instance.musicSource.isPlaying);

		player.Move("tap SettingsButton");
		SettingsView settings = SettingsView.instance;
		Assert.True(Game.Showing(settings));
		Assert.Equal("1.5", settings.versionLabel.text);
		// The ID label is built from the database's user_id, so the expected text is composed the
		// same way.
		Assert.Equal("用户 ID: " + Game.DB.user_id, settings.IDLabel.text);

		player.Move("tap SoundButton");
		player.Move("tap MusicButton");
		player.Move("tap VibrateButton");
		// With all three toggles off, the mixer switches to the AllOff snapshot and the music
		// source stops.
		Assert.Equal("AllOff", AudioMixerSnapshot.current.name);
		Assert.False(GameManager.instance.musicSource.isPlaying);

		// Relaunches with the same options, so the icons and snapshot checked next can only come
		// from stored settings.
		Player.Launch(player.options);
		settings = SettingsView.instance;
		Assert.Equal("sound_off", settings.soundIcon.sprite.name);
		Assert.Equal("music_off", settings.musicIcon.sprite.name);
		Assert.Equal("vibrate_off", settings.vibrateIcon.sprite.name);
		Assert.Equal("AllOff", AudioMixerSnapshot.current.name);
	}

	[Fact]
	public void The_products_fill_the_shop_and_an_unpaid_no_ads_purchase_stops_the_spinner()
	{
		Player player = Game.Launch();
		ShopView shop = ShopView.instance;
		Assert.Equal("5个提示", shop.iapButton1.amountlabel.text);
		Assert.Equal("15个提示", shop.iapButton2.amountlabel.text);
		Assert.Equal("40个提示", shop.iapButton3.amountlabel.text);
		Assert.Equal("100个提示", shop.iapButton4.amountlabel.text);
		Assert.Equal("移除广告", shop.noAdsButton.amountlabel.text);

		// The popup is shown directly so that the NoAdsButton tapped is the popup's own.
		NoAdsPopup.instance.Show();
		player.Move("tap NoAdsButton");

		IAPButton button = NoAdsPopup.instance.noAdsButton;
		// An unpaid purchase ends with the spinner hidden, the price shown and the button tappable
		// again, while no_ads stays false.
		Assert.False(button.spinner.activeSelf);
		Assert.True(button.pricelabel.gameObject.activeSelf);
		Assert.True(button.GetComponent<Button>().interactable);
		Assert.False(GameManager.instance.playerData.no_ads);
	}

	[Fact]
	public void In_an_EU_region_the_consent_view_shows_until_OK()
	{
		Player player = Game.Launch("--region", "DE");
		Assert.True(Game.Showing(GDPRView.instance));

		player.Move("tap OKButton");
		Assert.False(Game.Showing(GDPRView.instance));

		Player.Launch(player.options);
		Assert.False(Game.Showing(GDPRView.instance));
	}

	[Fact]
	public void Decline_is_offered_once_the_terms_were_opened_and_is_kept_apart_from_OK()
	{
		Player player = Game.Launch("--region", "FR");
		Assert.False(GDPRView.instance.declineButton.activeSelf);

		player.Move("tap TOSButton");
		player.Move("tap DeclineButton");

		Assert.False(Game.Showing(GDPRView.instance));
		// Decline stores -1 under the GDPR key; the default of 0 makes a missing key read as 0, so
		// -1 can only come from the decline.
		Assert.Equal(-1, PlayerPrefs.GetInt("GDPR", 0));

		Player.Launch(player.options);
		Assert.False(Game.Showing(GDPRView.instance));
	}
}
