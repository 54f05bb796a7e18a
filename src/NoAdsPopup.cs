/*
 * Runs the remove-ads popup and handles purchase callbacks for the "no_ads" product. Awake
 * registers it as a purchase delegate. RefreshView loads the product and shows either its price or
 * a disabled purchased state. On a completed purchase it marks the player as ad-free, credits the
 * product's solutions, reports the sale to the game server and refreshes. Show remembers the
 * current UI state so that closing returns to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdsPopup : ViewScript, IPurchaseDelegate {

	public static NoAdsPopup instance;
	[HideInInspector]
	public LocalDB.Product pack_no_ads;
	private GameState oldState;

	public IAPButton noAdsButton;

	public override void Awake(){
		instance = this;
		base.Awake();
		VoodooSauce.RegisterPurchaseDelegate(this);
	}

	public override void Show(){
		// Captured before showing so CloseButtonTapped can restore the screen that was active when
		// the popup opened.
		oldState = UIManager.state;
		base.Show();
	}
	public void SkipLevelTapped(){
		Hide();
		// Skipping advances the level with LevelUp(false) and switches straight to the game view,
		// whatever state the popup was opened from.
		DigIt.GameManager.instance.LevelUp(false);
		UIManager.StateDidChange(GameState.gameView);
	}
	public void CloseButtonTapped(){
		Hide();
		DigIt.GameManager.instance.RestartLevelNow();
		UIManager.StateDidChange(oldState);
	}
	public void ShowRewardedVideo(){
		
	}
	/// <summary>
	/// Reads the "no_ads" product from the local DB on every call, so pack_no_ads is current before
	/// purchase callbacks compare against it.
	/// </summary>
	public void RefreshView(){
		pack_no_ads = DigIt.GameManager.instance.localDB.GetProduct("no_ads");
		if(DigIt.GameManager.instance.playerData.no_ads){
			noAdsButton.pricelabel.text = "";
			// Falls back to the English text when the localization key is missing, and disables
			// the button so it cannot be bought twice.
			noAdsButton.amountlabel.text = LocalizationManager.GetLocalizedValue("no_ads.purchased", "Ads have been removed.");
			noAdsButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
		}else{
			noAdsButton.Setup(pack_no_ads);
			noAdsButton.SetupWithPrice();
		}
	}
	public void OnInitializeSuccess(){
		RefreshView();
		pack_no_ads = DigIt.GameManager.instance.localDB.GetProduct("no_ads");
	}
	public void OnInitializeFailure(UnityEngine.Purchasing.InitializationFailureReason reason){
		
	}
	/// <summary>
	/// pack_no_ads is dereferenced here, so RefreshView or OnInitializeSuccess must have run before
	/// any purchase completes.
	/// </summary>
	public void OnPurchaseComplete(string product_id){
		Debug.Log(name + "->HandleOnPurchaseIAPSucceeded " + product_id);
	
		LocalDB.Product purchased_product = null;
		// Any spinner on this object or its children is stopped for every completed purchase,
		// including product ids this popup does not handle.
		BroadcastMessage("StopSpinner", product_id, SendMessageOptions.DontRequireReceiver);
		if(product_id == pack_no_ads.product_id){
			purchased_product = pack_no_ads;
			DigIt.GameManager.instance.playerData.DidPurchaseNoAds(true);
		}

		// Purchases other than no_ads stop here, after the spinner is stopped, without crediting
		// anything.
		if(purchased_product == null)
			return;
		
		DigIt.GameManager.instance.playerData.AddSolutions(purchased_product.solutions);
		UIManager.instance.UpdateSolutions(DigIt.GameManager.instance.playerData.solutions);

		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("user_id", DigIt.GameManager.instance.localDB.user_id);
		form.AddField("device_type", DigIt.GameManager.instance.localDB.device_type);
		form.AddField("pack_name", purchased_product.pack_name);
		form.AddField("price_tag", VoodooSauce.GetLocalizedProductPrice(product_id));
		form.AddField("solutions", purchased_product.solutions);
		// The cohort field is sent only when the player has one.
		if(VoodooSauce.GetPlayerCohort() != null)
			form.AddField("cohort", VoodooSauce.GetPlayerCohort());

		RSPostServer.Post(DigIt.GameManager.instance.localDB.server_url + "purchase_product.php", form, null, null);

		// Refreshing after the purchase flag is set switches the button to its disabled purchased
		// state.
		RefreshView();
	}
	/// <summary>
	/// A failed purchase only stops the spinner; player data and the view stay as they were.
	/// </summary>
	public void OnPurchaseFailure(string product_id, UnityEngine.Purchasing.PurchaseFailureReason reason){
		Debug.Log(name + "->HandleOnPurchaseIAPFailed reason:"+reason+" prod_id:"+product_id);
		BroadcastMessage("StopSpinner", product_id, SendMessageOptions.DontRequireReceiver);
	}

	public void RestoreButtonTapped(){
		VoodooSauce.RestorePurchases();
	}
}
