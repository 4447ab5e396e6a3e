namespace PlayerIOClient
{
	/// <summary>
	/// The kind of a PlayerIOError; a code read off the wire is cast to it.
	/// </summary>
	public enum ErrorCode
	{
		GeneralError = 0
	}
}
