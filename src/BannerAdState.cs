/// <summary>
/// Where the banner ad is between the show request and its hiding.
/// </summary>
public enum BannerAdState {
	hidden,
	loading,
	showing,
	shouldHide
}
