using System.Text;

/// <summary>
/// Label helpers that NGUI lacks.
/// </summary>
public static class ExtendUILabel
{
	/// <summary>
	/// Writes text top to bottom, one character a line, e.g. "ABC" gives "A\nB\nC". Only the first
	/// n characters fit the column; the rest is cut off.
	/// </summary>
	public static void SetVerticalText(this UILabel label, string text, int n)
	{
		StringBuilder sb = new StringBuilder();
		int len = text.Length < n ? text.Length : n;
		for (int i = 0; i < len; i++)
		{
			if (i > 0)
			{
				sb.Append('\n');
			}
			sb.Append(text[i]);
		}
		label.text = sb.ToString();
	}
}
