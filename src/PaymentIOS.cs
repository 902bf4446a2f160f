/*
 * Plain class with only an empty constructor.
 */
using System.Security.Cryptography;

public class PaymentIOS
{
	public PaymentIOS ()
	{
	}
}
