/*
 * Gives each client one lazily created GameFS: the first read of the GameFS property calls the
 * subclass's CreateGameFS and stores the result, so later reads return that same object.
 */
using System.Security;
using System.Runtime.Serialization.Json;
using PlayerIOClient.Internal;

namespace PlayerIOClient
{
    public abstract class Client
    {
        #region Service Sub-Objects
        private Multiplayer multiplayer;
        private BigDB bigDB;
        private ErrorLog errorlog;
        private GameFS gameFS;
        private PartnerPay partnerPay;
        private PayVault payVault;
        #endregion

        protected abstract GameFS CreateGameFS();

        protected Client()
        {
        }

        #region Properties
        /// <summary>
        /// Lets you upload data into your game.
        /// </summary>
        public GameFS GameFS
        {
            get { return gameFS ?? (gameFS = CreateGameFS()); }
        }
        #endregion
    }
}
