/*
 * Draws one premium-product row. SetData creates the thumbnail on first use, picks its sprite from
 * the row's index, and shows the Sprite child only when the row has rest text. It then lets the
 * base class fill the labels, and last it disables the row if buying it would pass the monthly
 * payment limit.
 */
using UnityEngine;
using System.Collections;

public class ShopListItem : LabelListItem
{
	public GameObject Thumbitem;
	private ThumbItem item;

	override protected void SetData(LabelListData value)
	{
		if (item == null)
		{
			item = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.Thumbitem, this.gameObject, null).GetComponent<ThumbItem>();
			item.transform.SetLocalX(-105f);
			item.transform.SetLocalScaleXY(0.8f, 0.8f);
		}
		SGProductData product = (SGProductData)value.tag;
		IDictionary premium_items = SingletonMonoBehaviour<DataManager>.Instance.products;
		int index = value.index;
		// The index is passed as the item count, so it also chooses the premium sprite bucket.
		item.SetPremiumItem(index);

		if (value.rest == string.Empty)
		{
			transform.FindGo("Sprite").SetActive(false);
		}
		else
		{
			transform.FindGo("Sprite").SetActive(true);
		}
		base.SetData(value);

		CheckDisabled();
	}

	public void CheckDisabled()
	{
		if (__IsLimit())
		{
			__Disabled();
		}
	}

	private bool __IsLimit()
	{
		int limit = User.GetPaymentLimit();
		Debug.Log("limit=" + limit);
		// A limit of zero or less means no limit, so the row stays enabled.
		if (limit > 0)
		{
			int payment = User.GetMonthlyPayment();
			Debug.Log("payment=" + payment);
			// Adds this row's index to the month's payment. For example, limit 10000, payment 9500
			// and index 600 give 10100, which is over the limit, so the row gets disabled.
			payment += this.data.index;
			if (limit < payment)
			{
				return true;
			}
		}
		return false;
	}

	private void __Disabled()
	{
		GetComponent<SGTapObject>().enabled = false;
		GetComponent<SGDisableSwitcher>().Apply();
	}

	public override void update()
	{
		base.update();
	}
}
