/*
 * Delegate shape for building a Client from connection results and branding flags.
 */
namespace PlayerIOClient.Internal
{
	internal delegate Client ClientCreate(string gameId, string gameFSRedirectMap, string token,
		string connectUserId, bool showBranding, string partnerId);
}
