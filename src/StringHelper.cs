/*
 * Stateless string checks for user input such as names.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class StringHelper {
	public StringHelper ()
	{
	}

	/// <summary>
	/// Accepts only ASCII letters and digits. An empty string fails because the pattern needs at
	/// least one character.
	/// </summary>
	public bool IsAlphaNumeric(string str) {
		return Regex.Match(str, "^[a-zA-Z0-9]+$").Success;
	}

	//指定文字より大きいか
	public bool IsOver( string  str, int num) {
		return  str.Length > num;
	}

	//指定文字より小さいか
	public bool IsUnder( string  str, int num) {
		return  str.Length < num;
	}

	public string Trim( string  str) {
		str = str.Trim ('\n');
		return str.Trim();
	}

    public bool IsValidName(string str)
    {
        char[] invalidChar = { '\n', '[', ']', '{', '}' };
        return str.IndexOfAny(invalidChar) < 0;
    }

    /// <summary>
    /// Returns true only for lengths 1 through 12.
    /// </summary>
    public bool IsLimitName(string str)
    {
        if (str.Length <= 0)
        {
            return false;
        }
        return str.Length <= 12;
    }
}
