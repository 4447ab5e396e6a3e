/*
 * Empty abstract service classes declared in the PlayerIOClient namespace.
 */
namespace PlayerIOClient
{
	public abstract class BigDB
	{
	}

	public abstract class ErrorLog
	{
	}

	public abstract class PartnerPay
	{
	}

	public abstract class PayVault
	{
	}

	public abstract class QuickConnect
	{
	}
}
