/*
 * Fills a gacha row with a title sprite, banner place, a schedule comment with optional end text,
 * and one or two prices chosen from friend points, ticket and premium cost.
 */
using System.Collections;
using UnityEngine;

public class GachaListItem : ListItem<GachaListData>
{
	[SerializeField] private UISprite title;
	[SerializeField] private GachaPrice p1;
	[SerializeField] private GachaPrice p2;
	[SerializeField] private BannerView banner;

	[SerializeField] private UILabel label;
	[SerializeField] private GameObject rest;
	[SerializeField] private UILabel rest_label;

	[SerializeField] private UILabel or;

	protected override void SetData(GachaListData value){
		title.spriteName = value.title;
		base.SetData(value);

		banner.place = value.place;

		// With no valid schedule for GACHA_ plus master_id, the comment is cleared and the rest
		// panel hidden; an empty end text also hides it.
		IDictionary sd = Schedule.GetValidSchedule("GACHA_" + value.master_id);
		if (sd != null) {
			label.text = Schedule.GetComment(sd);
			if (Schedule.GetEnd2(sd) != string.Empty) {
				rest_label.text = string.Format(rest_label.text,Schedule.GetEnd2(sd));
			} else {
				rest.SetActive(false);
			}
		} else {
			label.text = string.Empty;
			rest.SetActive(false);
		}

		// Friend points take priority over everything, and a ticket of "000000" skips both ticket
		// branches. Example: ticket set with premium 50 shows the ticket in p1, the premium in p2
		// and the or label; ticket "000000" with premium 50 shows only the premium in p1.
		if (value.fp > 0) {
			p1.SetFp(value.fp);
			p2.gameObject.SetActive(false);
		} else if (value.ticket != "000000" && value.premium > 0) {
			p1.SetTicket(value.ticket);
			p2.SetPremium(value.premium);
			or.gameObject.SetActive(true);
		} else if (value.ticket != "000000") {
			p1.SetTicket(value.ticket);
			p2.gameObject.SetActive(false);
		} else {
			p1.SetPremium(value.premium);
			p2.gameObject.SetActive(false);
		}
	}
}
