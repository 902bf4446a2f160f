using System;
using UnityEngine;

namespace Com.Game.Extension
{
	/// <summary>
	/// Hands a message to the device's mail app, where the player checks and sends it.
	/// </summary>
	public class Mail
	{
		/// <summary>
		/// Opens a new mail to the address to (which may be empty, for the player to fill in), with
		/// subject and body filled in.
		/// </summary>
		public void SendEmail(string to, string subject, string body)
		{
			string url = "mailto:" + to
				+ "?subject=" + Uri.EscapeDataString(subject)
				+ "&body=" + Uri.EscapeDataString(body);
			Application.OpenURL(url);
		}
	}
}
