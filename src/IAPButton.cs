using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;


/// <summary>
/// IAP button.
/// </summary>
public class IAPButton : MonoBehaviour
{
	public Text amountlabel;
	public Text pricelabel;
	public LocalDB.Product product;
	public GameObject spinner;

	public void Setup (LocalDB.Product product)
	{
		this.product = product;
		if (product.pack_name == "no_ads") {
			amountlabel.text = LocalizationManager.GetLocalizedValue ("no_ads", "Remove Ads");
		} else if (product.solutions == 1) {
			amountlabel.text = LocalizationManager.GetLocalizedValue ("solutions.1", "1 Solution");
		} else {
			string message = LocalizationManager.GetLocalizedValue ("solutions.many", "{0} Solutions");
			amountlabel.text = String.Format (message, product.solutions);
		}
		spinner.SetActive (false);
		pricelabel.gameObject.SetActive (true);
	}

	public void SetupWithPrice ()
	{
		this.pricelabel.text = VoodooSauce.GetLocalizedProductPrice (this.product.product_id);
		this.GetComponent<Button> ().interactable = true;
	}

	public void IAPButtonTapped ()
	{
		StartSpinner ();
		if (product.pack_name == "no_ads") {
			ShopView.instance.PurchaseProduct (product.product_id);
		} else {
			ShopView.instance.PurchaseProduct (product.product_id);
		}
	}

	public void StartSpinner ()
	{
		this.GetComponent<Button> ().interactable = false;
		spinner.SetActive (true);
		pricelabel.gameObject.SetActive (false);
	}

	public void StopSpinner (string product_id)
	{
		#if UNITY_EDITOR
		GetComponent<Button> ().interactable = true;
		#else
		if (product_id == this.product.product_id || product_id == "" || product_id == null) {
			GetComponent<Button> ().interactable = true;
		}
		#endif
		spinner.SetActive (false);
		pricelabel.gameObject.SetActive (true);
	}
}
