using System;

namespace PlayerIOClient
{
    /// <summary>
    /// This class is used to inform the game client of errors that occur during operation.
    /// </summary>
    public class PlayerIOError : Exception
    {
        private ErrorCode errorCode;

	    /// <summary>
	    /// The message is prefixed with the error code name, so GeneralError with "x" gives
	    /// "GeneralError; x".
	    /// </summary>
	    public PlayerIOError(ErrorCode errorCode, string message) 
            : base(errorCode + "; " + message)
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// The code is kept in the private field; outside this class it appears only in the message
        /// text.
        /// </summary>
        private ErrorCode ErrorCode
        {
            set { errorCode = value; }
        }
    }

    /// <summary>
    /// This class is used to inform the game client of errors that occur during operation.
    /// </summary>
    public class PlayerIORegistrationError : PlayerIOError
    {
        private string usernameError;
        private string passwordError;
        private string emailError;
        private string captchaError;

        /// <summary>
        /// Each field message is stored as given, with no null check.
        /// </summary>
        public PlayerIORegistrationError(ErrorCode errorCode, string message, string usernameError, string passwordError, string emailError, string captchaError) : base(errorCode, message)
        {
            this.UsernameError = usernameError;
            this.PasswordError = passwordError;
            this.EmailError = emailError;
            this.CaptchaError = captchaError;
        }

        private string UsernameError
        {
            set { usernameError = value; }
        }

        private string PasswordError
        {
            set { passwordError = value; }
        }

        private string EmailError
        {
            set { emailError = value; }
        }
        
        private string CaptchaError
        {
            set { captchaError = value; }
        }
    }
}
