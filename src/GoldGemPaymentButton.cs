/*
 * Offers one price in two currencies. Setting PriceGems or PriceGold rewrites the matching child
 * label. Clicking either option tries to take that price through CurrencyManager: on success it
 * logs an analytics event, plays a sound and raises OnPaid, and on failure it asks GameManager to
 * show the no-money menu. Prices must be set after Awake, because the setters write to labels that
 * Awake looks up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoldGemPaymentButton : MonoBehaviour {

	private Text txtSpacegems;
	private Text txtGold;

	private int priceGems = 0;
	public int PriceGems{
		get{
			return priceGems;
		}set{
			priceGems = value;
			refreshUI ();
		}
	}

	private int priceGold = 0;
	public int PriceGold{
		get{
			return priceGold;
		}set{
			priceGold = value;
			refreshUI ();
		}
	}

	public delegate void PaidAction();
	/// <summary>
	/// A handler must be subscribed before either option can succeed, because OnPaymentSuccess
	/// invokes this event directly.
	/// </summary>
	public event PaidAction OnPaid;


	private void Awake(){
		txtSpacegems = transform.Find ("Panel_Options/BtnSpacegems").GetComponentInChildren<Text> ();
		txtGold = transform.Find ("Panel_Options/BtnGold").GetComponentInChildren<Text> ();
	}

	private void refreshUI(){
		txtSpacegems.text = priceGems.ToString ();
		txtGold.text = priceGold.ToString ();
	}

	public void OnSpacegemsClick(){
		Debug.Log ("Paying with Spacegems");
		if (CurrencyManager.removeSpavegems (priceGems)) {
			OnPaymentSuccess (priceGems, true);
		} else {
			Debug.Log ("Tryed to pay with spacegems, doesn't have enough");
			VelnoLia.TunnelRush.GameManager.instance.ShowNoMoneyMenu ();
		}
	}

	public void OnGoldClick(){
		Debug.Log ("Paying with gold");
		if (CurrencyManager.removeGold (priceGold)) {
			OnPaymentSuccess (priceGold, false);
		}else{
			Debug.Log ("Tryed to pay with gold, doesn't have enough");
			VelnoLia.TunnelRush.GameManager.instance.ShowNoMoneyMenu ();
		}
	}

	private void OnPaymentSuccess(int amountPaid, bool paidWithGems){
		UnityEngine.Analytics.Analytics.CustomEvent ("PaymentButtonGoldGem", new Dictionary<string, object> {
			{ "Amount", amountPaid },
			{ "PaidWithGems", paidWithGems }
		});
		VelnoLia.TunnelRush.SoundManager.PlaySfx ("PaymentSuccess");

		OnPaid ();
	}
}
