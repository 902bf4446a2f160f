using UnityEngine;

/// <summary>
/// Price tag of a draw list row: the currency icon (sprites of the Currency atlas, as ThumbItem
/// uses them) and the amount for one draw.
/// </summary>
public class GachaPrice : MonoBehaviour
{
	[SerializeField]
	private UISprite icon;
	[SerializeField]
	private UILabel label;

	public void SetFp(int fp)
	{
		__Set("f", fp);
	}

	/// <summary>
	/// A ticket draw always costs one ticket.
	/// </summary>
	public void SetTicket(string ticket)
	{
		__Set("ticket_" + ticket, 1);
	}

	public void SetPremium(int premium)
	{
		__Set("p_10", premium);
	}

	/// <summary>
	/// Rows are reused, so a tag hidden for one row is shown again when it gets a price.
	/// </summary>
	private void __Set(string sprite, int price)
	{
		gameObject.SetActive(true);
		icon.spriteName = sprite;
		label.text = price.ToString();
	}
}
