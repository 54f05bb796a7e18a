/*
 * Runs the in-app purchase shop screen. Awake registers the view as the purchase callback target.
 * Start's Setup loads the four packs and the no-ads product from the local database and binds each
 * one to its button. When the store SDK finishes initializing, the buttons get their prices. A
 * completed purchase credits solutions, reports the sale to the game server and to analytics, and
 * refreshes the buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using DigIt;
using UnityEngine.UI;

#pragma warning disable CS0618

public partial class ShopView : ViewScript, IPurchaseDelegate
{
    public static ShopView instance;

    private GameState oldState;

    public IAPButton iapButton1;
    public IAPButton iapButton2;
    public IAPButton iapButton3;
    public IAPButton iapButton4;
    public IAPButton noAdsButton;

    [HideInInspector]
    public LocalDB.Product pack1;
    [HideInInspector]
    public LocalDB.Product pack2;
    [HideInInspector]
    public LocalDB.Product pack3;
    [HideInInspector]
    public LocalDB.Product pack4;
    [HideInInspector]
    public LocalDB.Product pack_no_ads;

    private IPurchaseDelegate digItPurchaseDelegate;

    public override void Awake()
    {
        instance = this;
        base.Awake();

        VoodooSauce.RegisterPurchaseDelegate(this);
    }

    // Use this for initialization
    void Start()
    {
        Setup();
    }

	public override void Show()
	{
        // Remembers the state the shop was opened from, so CloseButtonTapped can return to it.
        oldState = UIManager.state;

		base.Show();
    }

    public void SkipLevelTapped()
    {
        GameManager.instance.LevelUp(false);
        UIManager.StateDidChange(GameState.gameView);
    }

    public void CloseButtonTapped()
    {
        UIManager.StateDidChange(oldState);
    }

    public void ShowRewardedVideo()
    {
    }

    /// <summary>
    /// Fills the pack buttons with store prices. Once the player owns no-ads, that button instead
    /// shows an empty price and a localized message with an English fallback, and it is made
    /// non-interactive so it cannot be bought again.
    /// </summary>
    public void RefreshView()
    {
        iapButton1.SetupWithPrice();
        iapButton2.SetupWithPrice();
        iapButton3.SetupWithPrice();
        iapButton4.SetupWithPrice();

        if (GameManager.instance.playerData.no_ads)
        {
            noAdsButton.pricelabel.text = "";
            noAdsButton.amountlabel.text = LocalizationManager.GetLocalizedValue("no_ads.purchased", "Ads have been removed.");

            noAdsButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            noAdsButton.SetupWithPrice();
        }
    }

    /// <summary>
    /// Looks up each product by its local key and hands it to its button. The stored packs are what
    /// OnPurchaseComplete compares incoming ids against, so Setup has to run before a purchase is
    /// reported.
    /// </summary>
    public void Setup()
    {
        var list = new List<IAPInfo>();

        pack1 = GameManager.instance.localDB.GetProduct("pack1");
        list.Add(new IAPInfo(pack1.product_id, true));
        iapButton1.Setup(pack1);

        pack2 = GameManager.instance.localDB.GetProduct("pack2");
        list.Add(new IAPInfo(pack2.product_id, true));
        iapButton2.Setup(pack2);

        pack3 = GameManager.instance.localDB.GetProduct("pack3");
        list.Add(new IAPInfo(pack3.product_id, true));
        iapButton3.Setup(pack3);

        pack4 = GameManager.instance.localDB.GetProduct("pack4");
        list.Add(new IAPInfo(pack4.product_id, true));
        iapButton4.Setup(pack4);

        pack_no_ads = GameManager.instance.localDB.GetProduct("no_ads");
        list.Add(new IAPInfo(pack_no_ads.product_id, false));
        noAdsButton.Setup(pack_no_ads);
    }

    #region IAP

    public void OnInitializeSuccess()
    {
        RefreshView();
    }

    public void OnInitializeFailure(InitializationFailureReason reason)
    {
    }

    /// <summary>
    /// The id is checked against the five products one by one, so if two shared an id the last
    /// match would win. The no-ads flag is set as soon as that product matches. An unknown id only
    /// logs a warning, after its spinner has been stopped.
    /// </summary>
    public void OnPurchaseComplete(string product_id)
    {
        Debug.Log(name + "->HandleOnPurchaseIAPSucceeded " + product_id);

        LocalDB.Product product = null;

        // Sent to this object and all its children; components without a StopSpinner method are
        // ignored.
        BroadcastMessage("StopSpinner", product_id, SendMessageOptions.DontRequireReceiver);

        if (product_id == pack1.product_id)
        {
            product = pack1;
        }
        if (product_id == pack2.product_id)
        {
            product = pack2;
        }
        if (product_id == pack3.product_id)
        {
            product = pack3;
        }
        if (product_id == pack4.product_id)
        {
            product = pack4;
        }
        if (product_id == pack_no_ads.product_id)
        {
            product = pack_no_ads;
            GameManager.instance.playerData.DidPurchaseNoAds(true);
        }

        if (product == null)
        {
            Debug.LogWarning("Could not identify purchased product id: " + product_id);
            return;
        }

        GameManager.instance.playerData.AddSolutions(product.solutions);
        UIManager.instance.UpdateSolutions(GameManager.instance.playerData.solutions);

        WWWFormWithChecksum postform = new WWWFormWithChecksum();
        postform.AddField("user_id", GameManager.instance.localDB.user_id);
        postform.AddField("device_type", GameManager.instance.localDB.device_type);
        postform.AddField("pack_name", product.pack_name);
        postform.AddField("price_tag", VoodooSauce.GetLocalizedProductPrice(product_id));
        postform.AddField("solutions", product.solutions);

        // The cohort field is sent only when the SDK reports one.
        if (VoodooSauce.GetPlayerCohort() != null)
        {
            postform.AddField("cohort", VoodooSauce.GetPlayerCohort());
        }

        RSPostServer.Post(GameManager.instance.localDB.server_url + "purchase_product.php", postform);

        RefreshView();

        // tiered payment
        float _price = product.tier - 0.01f;

        // The logged price is one cent under the tier value, e.g. tier 2 logs 1.99.
        AnalyticsManager.instance.LogCustomEvent("Purchased", new Dictionary<string, object>
        {
            {"Item", product.pack_name},
            {"Price", _price}
        });
    }

    /// <summary>
    /// Only stops the matching button's spinner; nothing is credited.
    /// </summary>
    public void OnPurchaseFailure(string product_id, PurchaseFailureReason reason)
    {
        Debug.Log(name + "->HandleOnPurchaseIAPFailed " + "reason:" + reason.ToString() + " prod_id:" + product_id);
        BroadcastMessage("StopSpinner", product_id, SendMessageOptions.DontRequireReceiver);
    }

    public void PurchaseProduct(string product_id)
    {
        VoodooSauce.Purchase(product_id);
    }

    public void RestoreButtonTapped()
    {
        VoodooSauce.RestorePurchases();
    }

    #endregion IAP
}
