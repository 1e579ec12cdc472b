/*
 * Purchase confirmation popup. SetItem records the item's id and consumable flag, replaces the
 * container contents with a copy of the item and opens. Confirm and cancel both close the popup
 * before raising their event with the stored id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using SmartLocalization;

public class UIStorePopup : UIPopup
{
	public Transform container;

	public event ConfirmingPurchase OnStoreItemConfirmationClicked;

	public delegate void ConfirmingPurchase(string itemId, bool itemConsumable);

	public event CancellingPurchase OnStoreItemCancelClicked;

	public delegate void CancellingPurchase(string itemId);

	private string itemId;
	private bool itemConsumable;

	public void SetItem(UIStoreItem storeItem)
	{
		itemId = storeItem.Id;
		itemConsumable = storeItem.Consumable;

		foreach (Transform child in container)
		{
			Destroy(child.gameObject);
		}

		// The copy is made while the source's Enabled is false, and the source is switched back on
		// afterwards.
		storeItem.Enabled = false;

		GameObject instance = Instantiate(storeItem.gameObject);
		// The item must carry an AspectRatioFitter. The copy is forced to a square that fits its
		// parent.
		AspectRatioFitter fitter = instance.GetComponent<AspectRatioFitter>();
		fitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;
		fitter.aspectRatio = 1f;

		instance.transform.SetParent(container);
		instance.transform.localScale = Vector3.one;

		storeItem.Enabled = true;

		Open();
	}

	public void OnConfirmButtonClick()
	{
		// The popup closes before the event fires, so listeners find it already hidden.
		Close();

		if (OnStoreItemConfirmationClicked != null)
		{
			OnStoreItemConfirmationClicked(itemId, itemConsumable);
		}
	}

	public void OnCancelButtonClick()
	{
		Close();

		if (OnStoreItemCancelClicked != null)
		{
			OnStoreItemCancelClicked(itemId);
		}
	}
}
