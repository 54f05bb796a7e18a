// Stand-in for the VoodooSauce SDK (ads, purchases, cohorts): ads are always ready and play to their
// end, the store answers unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

// What the store tells the game: its start-up and the purchases.
public interface IPurchaseDelegate
{
	void OnInitializeSuccess();
	void OnInitializeFailure(InitializationFailureReason reason);
	void OnPurchaseComplete(string product_id);
	void OnPurchaseFailure(string product_id, PurchaseFailureReason reason);
}

public static class VoodooSauce
{
	// Set by the host (the player's --cohort); the game only reads it.
	public static string cohort;

	// Height in pixels that the banner reports when it shows.
	private const float bannerHeight = 150f;

	// How long an interstitial plays before it is closed, in real time as on a device.
	private const float interstitialSeconds = 3f;

	private static readonly List<IPurchaseDelegate> purchaseDelegates = new List<IPurchaseDelegate>();

	public static string GetPlayerCohort()
	{
		Debug.Log("VoodooSauce.GetPlayerCohort: " + (cohort ?? "null"));
		return cohort;
	}

	public static void ShowBanner(Action<float> onBannerShown)
	{
		Debug.Log("VoodooSauce.ShowBanner");
		if (onBannerShown != null)
			onBannerShown(bannerHeight);
	}

	public static void HideBanner()
	{
		Debug.Log("VoodooSauce.HideBanner");
	}

	public static bool IsInterstitialAvailable()
	{
		Debug.Log("VoodooSauce.IsInterstitialAvailable: true");
		return true;
	}

	public static void ShowInterstitial(Action onClosed, bool ignoreConditions)
	{
		Debug.Log("VoodooSauce.ShowInterstitial ignoreConditions:" + ignoreConditions);
		if (onClosed != null)
			Runner.Run(Runner.Interstitial(onClosed));
	}

	// The SDK's native side, working over frames
	private class Runner : MonoBehaviour
	{
		public static void Run(IEnumerator work)
		{
			Runner runner = new GameObject("VoodooSauce").AddComponent<Runner>();
			runner.StartCoroutine(runner.Then(work));
		}

		IEnumerator Then(IEnumerator work)
		{
			while (work.MoveNext())
				yield return work.Current;
			Destroy(gameObject);
		}

		public static IEnumerator Interstitial(Action onClosed)
		{
			yield return new WaitForSecondsRealtime(interstitialSeconds);
			Debug.Log("VoodooSauce: interstitial closed");
			onClosed();
		}

		// The store is ready a frame after a delegate registers
		public static IEnumerator InitializeStore(IPurchaseDelegate purchaseDelegate)
		{
			yield return null;
			Debug.Log("VoodooSauce: store initialized");
			purchaseDelegate.OnInitializeSuccess();
		}
	}

	public static bool IsRewardedVideoAvailable()
	{
		Debug.Log("VoodooSauce.IsRewardedVideoAvailable: true");
		return true;
	}

	public static void ShowRewardedVideo(Action<bool> onComplete)
	{
		Debug.Log("VoodooSauce.ShowRewardedVideo");
		if (onComplete != null)
			onComplete(true);
	}

	public static void ShowCrossPromo(Action onShown, Action onFailed)
	{
		Debug.Log("VoodooSauce.ShowCrossPromo");
	}

	public static void HideCrossPromo()
	{
		Debug.Log("VoodooSauce.HideCrossPromo");
	}

	public static void ShowGDPRSettings(Action onClosed)
	{
		Debug.Log("VoodooSauce.ShowGDPRSettings");
	}

	public static void ShowCohortDebugMenu()
	{
		Debug.Log("VoodooSauce.ShowCohortDebugMenu");
	}

	public static void EnablePremium()
	{
		Debug.Log("VoodooSauce.EnablePremium");
	}

	public static void RegisterPurchaseDelegate(IPurchaseDelegate purchaseDelegate)
	{
		Debug.Log("VoodooSauce.RegisterPurchaseDelegate");
		// Delegates of a scene that is gone hear nothing more.
		purchaseDelegates.RemoveAll(d => d is UnityEngine.Object o && o == null);
		if (!purchaseDelegates.Contains(purchaseDelegate))
		{
			purchaseDelegates.Add(purchaseDelegate);
			Runner.Run(Runner.InitializeStore(purchaseDelegate));
		}
	}

	// The store has no prices to show.
	public static string GetLocalizedProductPrice(string productId)
	{
		Debug.Log("VoodooSauce.GetLocalizedProductPrice " + productId + ": \"\"");
		return "";
	}

	// The store answers unpaid.
	public static void Purchase(string productId)
	{
		Debug.Log("VoodooSauce.Purchase " + productId + ": payment declined");
		foreach (IPurchaseDelegate d in purchaseDelegates.ToArray())
			d.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
	}

	// Nothing was bought before, so nothing is restored.
	public static void RestorePurchases()
	{
		Debug.Log("VoodooSauce.RestorePurchases: nothing to restore");
	}

	// For the host and tests only (the game never calls it): the store completes a purchase.
	public static void CompletePurchaseForTest(string productId)
	{
		Debug.Log("VoodooSauce.CompletePurchaseForTest " + productId);
		foreach (IPurchaseDelegate d in purchaseDelegates.ToArray())
			d.OnPurchaseComplete(productId);
	}
}
