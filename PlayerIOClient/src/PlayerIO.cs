using PlayerIOClient.Internal;

namespace PlayerIOClient
{
    /// <summary>
    /// API for connecting the game client to the PlayerIO cloud.
    /// </summary>
    public static class PlayerIO
    {
        private static QuickConnect quickConnect;
        private static ClientCreate ClientCreate;
        internal static UnityEngine.MonoBehaviour owner = null;
        /// <summary>
        /// Must be called before any other method; GetChannel throws while no owner is set.
        /// </summary>
        public static void UnityInit(UnityEngine.MonoBehaviour owner)
        {
            PlayerIO.owner = owner;
        }

        /// <summary>
        /// Each call creates a new web channel and throws GeneralError if UnityInit has not
        /// supplied an owner.
        /// </summary>
        internal static PlayerIOChannel GetChannel()
        {
            if (owner == null)
            {
                throw new PlayerIOError(ErrorCode.GeneralError, "Please call PlayerIO.UnityInit() before attempting to use any of the other methods");
            }
            return new PlayerIOChannel.WebChannel(System.Environment.GetEnvironmentVariable("PLAYERIO_API") ?? "https://api.playerio.com/api");
        }
		
        /// <summary>
        /// Connect to the specified PlayerIO game from a client. The successCallback method
        /// is called with an instance of the Client class that can be used both to identify
        /// the user and to connect and join multiplayer rooms.
        /// </summary>
        /// <param name="partnerId">You can ignore this</param>
        /// <param name="userId">
        /// A userid identifying the user of the game. The same connectUserId might be supplied more than 
        /// once during the same connection if the user is logging in on multiple channels at once 
        /// (e.g. Myspace, Facebook and Hi5).
        /// The connectUserId should not contain any whitespace.
        /// </param>
        /// <param name="connectionId">
        /// The connction id of the authentication to be used when logging in. An id should be created for
        /// each login and authentication option on the PlayerIO administration console.
        /// </param>
        /// <param name="auth">Authentication info for the service being used for login (e.g. the site_id when logging in via Facebook Connect). See the documentation for the specific login types for more info.</param>
        /// <param name="gameId">
        /// The id of the game to connect to.
        /// </param>
        /// <param name="successCallback">
        /// Method to be called when the call to PlayerIO.Connect() succeeds. The Client instance that is passed to the method
        /// is the parameter that identifies the specified user and that allows the client to communicate with the servers.
        /// </param>
        /// <param name="errorCallback">Method to be called when the call to PlayerIO.Connect() fails.</param>
        public static void Connect(string gameId, string connectionId, string userId, string auth, 
            string partnerId, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
        {
            // The channel is created before the request, so a missing UnityInit throws here
            // synchronously instead of reaching errorCallback.
            PlayerIOChannel channel = GetChannel();
	        channel.Connect(gameId, connectionId, userId, auth, partnerId, 
		        (data) => {
			        // The same channel goes to the client, which stores the returned token on it
			        // for later requests.
			        var c = new ClientImpl(channel, gameId, data.GameFSRedirectMap, data.Token, data.ConnectUserId, data.ShowBranding, data.PartnerId);
			        // A null successCallback is allowed; the client is still built, so its
			        // constructor's side effects still happen.
			        if (successCallback != null)
				        successCallback(c);
		        }, 
				errorCallback);
        }

	    /// <summary>
	    /// Client handed to successCallback; it keeps the signed-in channel and sign-in details.
	    /// </summary>
	    public class ClientImpl : Client
	    {
		    private PlayerIOChannel channel;
		    private string connectUserId;
		    private string gameId;
		    private bool showBranding;
		    private string partnerId;

		    internal ClientImpl(PlayerIOChannel channel, string gameId, string gameFSRedirectMap, string token,
			    string connectUserId, bool showBranding, string partnerId)
		    {
			    // Registers this game's file storage redirect map before any GameFS can be
			    // created.
			    Internal.GameFS.SetMap(gameId, gameFSRedirectMap);
			    // Later requests on this channel carry the session token.
			    channel.SetToken(token);
			    this.channel = channel;
			    this.gameId = gameId;
			    this.connectUserId = connectUserId;
			    this.showBranding = showBranding;
			    this.partnerId = partnerId;
		    }

		    /// <summary>
		    /// Built over the same signed-in channel and game id.
		    /// </summary>
		    protected override GameFS CreateGameFS()
		    {
			    return new Internal.GameFS(channel, gameId);
		    }
	    }
    }
}
