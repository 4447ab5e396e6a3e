/*
 * Generic one-argument delegate, used here for success and error callbacks.
 */
namespace PlayerIOClient
{
	public delegate void Callback<T>(T value);
}
