// Stand-in for the game's server: the receipt check of a store purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	using D = Dictionary<string, object>;

	public sealed partial class Server
	{
		/// <summary>Store orders already credited, so a receipt counts once.</summary>
		readonly HashSet<string> paidOrders = new HashSet<string>();

		/// <summary>
		/// shop_payment/execute {receipt, signature}: a Google Play receipt (its purchase JSON) of a
		/// product in the master credits that product's premium and adds its price to the monthly total.
		/// </summary>
		D ShopPaymentExecute(Req r)
		{
			Player p = r.P;
			string productId = null, orderId = null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(r.F("receipt"))) {
					productId = doc.RootElement.GetProperty("productId").GetString();
					orderId = doc.RootElement.GetProperty("orderId").GetString();
				}
			} catch (Exception) {
			}
			D product = Ls(master["products"]).Cast<D>().FirstOrDefault(x => S(x["id"]) == productId);
			if (product == null || string.IsNullOrEmpty(orderId) || r.F("signature").Length == 0 || paidOrders.Contains(orderId)) {
				throw new GameError(-1, "購入を確認できませんでした");
			}
			paidOrders.Add(orderId);
			p.Premium += I(product["premium"]);
			p.Monthly += int.Parse(S(product["price"]));
			return All(p, r.Now);
		}
	}
}
