/*
 * Sends remote method calls to the game service and decodes the replies. WebChannel.Call starts a
 * coroutine on PlayerIO.owner that posts the serialized args to the endpoint URL plus "/" plus the
 * method id and waits for the reply. It then reads a reply header that may carry a new player
 * token before choosing between the output message and an error message. SetToken keeps the token
 * in the headers sent with every later request. The nested message classes write, size and read
 * their tagged fields, and CalculateSize counts the same fields Serialize writes.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Collections;

using PlayerIOClient.Internal.MPB;

using UnityEngine;

namespace PlayerIOClient.Internal
{
    /// <summary>
    /// Base for a transport; Connect is built only on the abstract Call, so it works with any
    /// subclass that supplies Call and SetToken.
    /// </summary>
    internal abstract class PlayerIOChannel
    {
        /// <summary>
        /// A is the request message, O is the reply message built with new() and filled by
        /// deserializing, and E is the exception type the error callback receives; GetError decodes
        /// reply errors only when E is PlayerIOError or PlayerIORegistrationError.
        /// </summary>
        public abstract void Call<A, O, E>(int methodId, A args, Callback<O> success, Callback<E> error) where A : IMpbMessage, new() where O : IMpbMessage, new() where E : Exception;
        /// <summary>
        /// In WebChannel this replaces the request headers with one holding the token, and
        /// readHeader calls it whenever a reply header carries a new token.
        /// </summary>
        public abstract void SetToken(string token);

        protected PlayerIOChannel()
        {
        }		

        /// <summary>
        /// Connects to a game: the five strings go into ConnectArgs fields 1 to 5, and any null one
        /// is left out of the request. Connect does not store ConnectOutput.Token itself;
        /// WebChannel takes tokens from the reply header instead.
        /// </summary>
        public void Connect(string gameId, string connectionId, string userId, string auth, string partnerId, Callback<ConnectOutput> onSuccess, Callback<PlayerIOError> onError)
        {
		    // Method id 10 is the connect call; with WebChannel this posts to the endpoint URL
		    // followed by "/10". A null onSuccess stays null, so Call skips the success step.
		    Call(10, new ConnectArgs {
                GameId = gameId, ConnectionId = connectionId, UserId = userId, Auth = auth, PartnerId = partnerId
            }, onSuccess == null ? null : new Callback<ConnectOutput>(delegate(ConnectOutput returnValue) {				
                // With WebChannel this runs later from the coroutine, after the reply is decoded,
                // not during Connect, which returns once the request has started.
                onSuccess(returnValue);
            }), onError);
        }

        /// <summary>
        /// Decodes the error message that follows a failure flag in a reply, choosing the message
        /// layout by E: PlayerIOError reads ErrorMessage, and PlayerIORegistrationError reads
        /// RegistrationErrorMessage with its four field errors. The stream must sit just past the
        /// reply header, where readHeader leaves it.
        /// </summary>
        public static  E GetError<E>(Stream errorStream) where E : Exception
        {		
            if (typeof(E) == typeof(PlayerIOError))
        	{
                ErrorMessage e = MpbSerializer.Deserialize<ErrorMessage>(errorStream);
            	// The wire carries the code as a plain int; casting it to ErrorCode keeps any
            	// value, even one with no named member.
            	return new PlayerIOError((ErrorCode)e.ErrorCode, e.Message) as E;
        	}					
            if (typeof(E) == typeof(PlayerIORegistrationError))
            {
                RegistrationErrorMessage e = MpbSerializer.Deserialize<RegistrationErrorMessage>(errorStream);
                // Field errors absent from the reply stay null here, since the message fields
                // start null.
                return new PlayerIORegistrationError((ErrorCode)e.ErrorCode, e.Message, e.UsernameError, e.PasswordError, e.EmailError, e.CaptchaError) as E;
            }					
        	return new Exception("Unexpected error type: " + typeof(E)) as E;
        }

        /// <summary>
        /// A failure that came without an error reply, as GeneralError in the type the error
        /// callback takes; a registration error then carries no field messages.
        /// </summary>
        public static E GetGeneralError<E>(string message) where E : Exception
        {
            if (typeof(E) == typeof(PlayerIORegistrationError))
            {
                return new PlayerIORegistrationError(ErrorCode.GeneralError, message, null, null, null, null) as E;
            }
            return new PlayerIOError(ErrorCode.GeneralError, message) as E;
        }

        /// <summary>
        /// Reply to method 10. Token, ConnectUserId, ShowBranding, GameFSRedirectMap and PartnerId
        /// travel as tags 1 to 5; all are strings except ShowBranding, which is a varint bool.
        /// </summary>
        public class ConnectOutput : IMpbMessage
        {
        		
        	/// <summary>
        	/// Identity of the size-cache id that cachedSize was computed for; it starts null.
        	/// </summary>
        	private object cachedSizeId;
        	
            /// <summary>
            /// Total from the last computation, valid only while cachedSizeId matches the id passed
            /// in.
            /// </summary>
            private int cachedSize;

            private string token;
            private string userId;
            private bool showBranding;
            private string gameFSRedirectMap;
            private string partnerId;
        	
            public ConnectOutput()
            {
            }
		
        	
            public string Token { 
            	get { return token; }
            	set { token = value; }
            }
            
            public string ConnectUserId { 
            	get { return userId; }
            	set { userId = value; }
            }
            
            public bool ShowBranding { 
            	get { return showBranding; }
            	set { showBranding = value; }
            }
            
            public string GameFSRedirectMap { 
            	get { return gameFSRedirectMap; }
            	set { gameFSRedirectMap = value; }
            }
            
            public string PartnerId { 
            	get { return partnerId; }
            	set { partnerId = value; }
            }
        	
            /// <summary>
            /// Writes fields in tag order and only when set: null strings and a false ShowBranding
            /// are left out, so a reader sees them as absent and keeps its defaults.
            /// </summary>
            public  void Serialize(WriteOnlyMpbOutput writer, object sizeCacheId) {
         
        	    if (Token != null) {
        		    writer.WriteTag(1, WireType.LengthDelimited);		
        		    writer.WriteString(Token);
        	    }
        	    if (ConnectUserId != null) {
        		    writer.WriteTag(2, WireType.LengthDelimited);		
        		    writer.WriteString(ConnectUserId);
        	    }
        	    // False is the default, so it is left out; Deserialize leaves ShowBranding false
        	    // when tag 3 is missing and gets the same value back.
        	    if (ShowBranding != false) {
        		    writer.WriteTag(3, WireType.Varint);		
        		    writer.WriteBool(ShowBranding);
        	    }
        	    if (GameFSRedirectMap != null) {
        		    writer.WriteTag(4, WireType.LengthDelimited);		
        		    writer.WriteString(GameFSRedirectMap);
        	    }		
        	    if (PartnerId != null) {
        		    writer.WriteTag(5, WireType.LengthDelimited);		
        		    writer.WriteString(PartnerId);
        	    }
        	
            }
        	
            /// <summary>
            /// Reads header after header until ReadHeader reports the end. Each known tag must
            /// arrive with its expected wire type, or a WrongWireTypeException stops the read.
            /// Unknown tags are skipped, so a reply with extra tags still decodes, and a tag seen
            /// twice keeps its last value.
            /// </summary>
            public void Deserialize(MpbInput reader) {
        		
        		    int num;
        		    WireType wireType;
        		    while (reader.ReadHeader(out num, out wireType)) {
        			    switch (num) {
        				    case 1:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            Token = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(1, "Token");
                                }
                            break;
        				    case 2:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            ConnectUserId = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(2, "UserId");
                                }
                            break;
        				    case 3:				
        				        if (wireType == WireType.Varint) {				
        				            ShowBranding = reader.ReadBool();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(3, "ShowBranding");
                                }
                            break;
        				    case 4:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            GameFSRedirectMap = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(4, "GameFSRedirectMap");
                                }
                            break;
        				    case 5:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            PartnerId = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(5, "PartnerId");
                                }
                            break;
        				    default:				
        				        reader.Skip(num, wireType); 
                            break;
        			    }
        		    }
        		
            }
        	
            /// <summary>
            /// Returns the byte length Serialize would write by adding tag size plus value size for
            /// the same fields Serialize writes, under the same conditions, so the size matches the
            /// written bytes.
            /// </summary>
            public int CalculateSize(object sizeCacheId) {
        		
        		// The cache is keyed by the reference identity of sizeCacheId. A second call with
        		// the same object returns the stored total even if a property changed in between,
        		// so a fresh id is needed after any change.
        		if (cachedSizeId == sizeCacheId) {
        			return cachedSize;				
        		}
        		
        		// Example: with only Token and PartnerId set and ShowBranding false, num ends as
        		// GetTagSize(1) + GetStringSize(Token) + GetTagSize(5) + GetStringSize(PartnerId);
        		// the other three fields add nothing.
        		int num = 0;
        		if (Token != null) {
        			num += MpbOutput.GetTagSize(1)+ MpbOutput.GetStringSize(Token);
        		} 
        		if (ConnectUserId != null) {
        			num += MpbOutput.GetTagSize(2)+ MpbOutput.GetStringSize(ConnectUserId);
        		} 
        		if (ShowBranding != false) {
        			num += MpbOutput.GetTagSize(3)+ MpbOutput.GetBoolSize(ShowBranding);
        		} 
        		if (GameFSRedirectMap != null) {
        			num += MpbOutput.GetTagSize(4)+ MpbOutput.GetStringSize(GameFSRedirectMap);
        		} 
        		if (PartnerId != null) {
        			num += MpbOutput.GetTagSize(5)+ MpbOutput.GetStringSize(PartnerId);
        		}			
        		
        		this.cachedSizeId = sizeCacheId;
        		this.cachedSize =  num;
        		return num;
        	
            }
        }

        /// <summary>
        /// Error reply body that GetError reads for PlayerIOError: an int code on tag 1 and a text
        /// message on tag 2.
        /// </summary>
        public class ErrorMessage : IMpbMessage
        {
        		
        	private object cachedSizeId;
        	
            private int cachedSize;

            private int errorCode;
            private string message;
        	
            public ErrorMessage()
            {
            }
		
        	
            public int ErrorCode { 
            	get { return errorCode; }
            	set { errorCode = value; }
            }
            
            public string Message { 
            	get { return message; }
            	set { message = value; }
            }
        	
            public  void Serialize(WriteOnlyMpbOutput writer, object sizeCacheId) {
         
        	    // An error code of 0 is left out and reads back as 0, because the field starts at
        	    // 0.
        	    if (ErrorCode != 0) {
        		    writer.WriteTag(1, WireType.Varint);		
        		    writer.WriteInt32(ErrorCode);
        	    }
        	    if (Message != null) {
        		    writer.WriteTag(2, WireType.LengthDelimited);		
        		    writer.WriteString(Message);
        	    }
        	
            }
        	
            /// <summary>
            /// Follows the same reading rules as ConnectOutput.Deserialize: a wrong wire type
            /// throws, unknown tags are skipped, and a repeated tag keeps its last value.
            /// </summary>
            public void Deserialize(MpbInput reader) {
        		
        		    int num;
        		    WireType wireType;
        		    while (reader.ReadHeader(out num, out wireType)) {
        			    switch (num) {
        				    case 1:				
        				        if (wireType == WireType.Varint) {				
        				            ErrorCode = reader.ReadInt32();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(1, "ErrorCode");
                                }
                            break;
        				    case 2:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            Message = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(2, "Message");
                                }
                            break;
        				    default:				
        				        reader.Skip(num, wireType); 
                            break;
        			    }
        		    }
        		
            }
        	
            /// <summary>
            /// Mirrors Serialize: ErrorCode counts only when nonzero and Message only when
            /// non-null, and the total is cached per sizeCacheId identity.
            /// </summary>
            public int CalculateSize(object sizeCacheId) {
        		
        		if (cachedSizeId == sizeCacheId) {
        			return cachedSize;				
        		}
        		
        		int num = 0;
        		if (ErrorCode != 0) {
        			num += MpbOutput.GetTagSize(1)+ MpbOutput.GetInt32Size(ErrorCode);
        		} 
        		if (Message != null) {
        			num += MpbOutput.GetTagSize(2)+ MpbOutput.GetStringSize(Message);
        		}			
        		
        		this.cachedSizeId = sizeCacheId;
        		this.cachedSize =  num;
        		return num;
        	
            }
        }

        /// <summary>
        /// HTTP transport on Unity's WWW: each Call posts one request and delivers the reply
        /// through a coroutine, so PlayerIO.owner must be set to run it on.
        /// </summary>
        public class WebChannel : PlayerIOChannel
        {

            /// <summary>
            /// Base URL; each request goes to this URL plus "/" plus the method id, such as "/10"
            /// for Connect.
            /// </summary>
            string endpointUrl;

            /// <summary>
            /// Extra request headers; null until SetToken first runs, then holding only the
            /// playertoken entry.
            /// </summary>
            Hashtable headers;

            public WebChannel(string endpointUrl)
            {
                this.endpointUrl = endpointUrl;
            }

            public override void SetToken(string token)
            {
                // Builds a fresh table each time instead of editing the old one, so any earlier
                // header set is dropped and only playertoken remains.
                headers = new Hashtable
                {
                    { "playertoken", token }
                };
            }

            /// <summary>
            /// Serializes args and creates the WWW request, which starts at once with the headers
            /// current at that moment; a token that arrives later affects only later requests.
            /// </summary>
            WWW getRequest<A>(int method, IMpbMessage args)
            {
                try
                {
                    var serializedArgs = MpbSerializer.Serialize(args);
                    // When every args field is unset the serialized body is empty, and one 0 byte
                    // is sent in its place so the body is never empty.
                    var www = new WWW(endpointUrl + "/" + method, serializedArgs.Length > 0 ? serializedArgs : new byte[] { 0 }, headers);
                    return www;

                }
                catch(Exception e)
                {
                    // The failure is logged and rethrown into the call coroutine, where this step
                    // sits outside the try, so the error callback is not invoked for it.
                    UnityEngine.Debug.LogError(e.ToString());
                    throw;
                }
            }

            /// <summary>
            /// Returns as soon as the coroutine is started; the callbacks run later, when the reply
            /// has arrived.
            /// </summary>
            public override void Call<A, O, E>(int method, A args, Callback<O> success, Callback<E> error)
            {
                // Without an owner there is nothing to run the coroutine on, so the call fails at
                // once by throwing instead of going through the error callback.
                if (PlayerIO.owner == null)
                {
                    throw new PlayerIOError(ErrorCode.GeneralError, "You have to call PlayerIO.UnityInit(..) before you can call any of the other methods.");
                }
                PlayerIO.owner.StartCoroutine(call<A, O, E>(method, args, success, error));
            }

            /// <summary>
            /// Builds the request, waits for it, then splits three ways: transport error, success
            /// flag with an O body, or failure flag with an E body.
            /// </summary>
            IEnumerator call<A, O, E> (int method, A args, Callback<O> success, Callback<E> error) where A : IMpbMessage, new() where O : IMpbMessage, new() where E : Exception 
            {
                WWW www = getRequest<A>(method, args);

                // The yield sits before the try because C# does not allow yield return inside a
                // try block that has a catch clause; Unity resumes the coroutine once the request
                // finishes.
                yield return www;
                try
                {
                    // A null error only means the transport finished; the service's own success or
                    // failure still comes from the reply header.
                    if (www.error == null)
                    {
                        // The stream is read in order: readHeader consumes the header bytes, and
                        // what follows is the O message or the error message.
                        using (var response = new MemoryStream(www.bytes))
                        {
                            if (readHeader(response))
                            {
                                if (success != null)
                                {
                                    // Deserialize reads from the stream's current position, just
                                    // past the header.
                                    success(MpbSerializer.Deserialize<O>(response));
                                }
                            }
                            else
                            {
                                if (error != null)
                                {
                                    error(GetError<E>(response));
                                }
                            }
                        }
                    }
                    else
                    {
                        if (error != null)
                        {
                            // A transport failure carries only the WWW error text, so it becomes a
                            // GeneralError.
                            error(GetGeneralError<E>(www.error));
                        }
                        else
                        {
                            // With no error callback the transport failure is logged rather than
                            // lost.
                            UnityEngine.Debug.LogError(new PlayerIOError(ErrorCode.GeneralError, www.error));
                        }
                    
                    }
                    
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e.ToString());
                    // A reply that can't be read, or a callback that throws, is reported to the
                    // error callback too.
                    if (error != null)
                    {
                        // If the error callback itself throws here, that exception is not caught
                        // and leaves the coroutine.
                        error(GetGeneralError<E>(e.Message));
                    }
                }
            }


            /// <summary>
            /// Reads the reply header and returns true for success. The layout is a byte that is 1
            /// when a token follows, then a two-byte big-endian length and that many UTF-8 token
            /// bytes, then a byte that is 1 for success. Example: 01, 00, 03, three token bytes, 01
            /// gives a three-byte token and success, while 00, 01 means no token and success.
            /// </summary>
            bool readHeader(Stream responseStream)
            {
                // ReadByte returns -1 at the end of the stream, so an empty reply carries no token
                // and counts as a failure at the final check.
                bool authHeader = (responseStream.ReadByte() == 1);
                if (authHeader)
                {
                    // The high byte comes first: 0x01 then 0x2C give (1 << 8) | 44 = 300 bytes,
                    // and at most 65535.
                    ushort size = (ushort)((responseStream.ReadByte() << 8) | responseStream.ReadByte());
                    byte[] newToken = new byte[size];
                    responseStream.Read(newToken, 0, newToken.Length);
                    // The new token replaces the headers before any callback runs, so requests
                    // made from the callbacks already send it.
                    SetToken(Encoding.UTF8.GetString(newToken, 0, newToken.Length));
                }
                // Any value other than 1, including -1 at the end of the stream, selects the error
                // path.
                return responseStream.ReadByte() == 1;
            }

        }

        /// <summary>
        /// Error reply body used when E is PlayerIORegistrationError: code and message on tags 1
        /// and 2 as in ErrorMessage, plus per-field texts for username, password, email and captcha
        /// on tags 3 to 6.
        /// </summary>
        public class RegistrationErrorMessage : IMpbMessage
        {
        		
        	private object cachedSizeId;
        	
            private int cachedSize;

            private int errorCode;
            private string message;
            private string usernameError;
            private string passwordError;
            private string emailError;
            private string captchaError;
        	
            public RegistrationErrorMessage()
            {
            }
		
        	
            public int ErrorCode { 
            	get { return errorCode; }
            	set { errorCode = value; }
            }
            
            public string Message { 
            	get { return message; }
            	set { message = value; }
            }
            
            public string UsernameError { 
            	get { return usernameError; }
            	set { usernameError = value; }
            }
            
            public string PasswordError { 
            	get { return passwordError; }
            	set { passwordError = value; }
            }
            
            public string EmailError { 
            	get { return emailError; }
            	set { emailError = value; }
            }
            
            public string CaptchaError { 
            	get { return captchaError; }
            	set { captchaError = value; }
            }
        	
            /// <summary>
            /// Null field errors are left out, so a reader gets null for any field that was not
            /// sent.
            /// </summary>
            public  void Serialize(WriteOnlyMpbOutput writer, object sizeCacheId) {
         
        	    if (ErrorCode != 0) {
        		    writer.WriteTag(1, WireType.Varint);		
        		    writer.WriteInt32(ErrorCode);
        	    }
        	    if (Message != null) {
        		    writer.WriteTag(2, WireType.LengthDelimited);		
        		    writer.WriteString(Message);
        	    }
        	    if (UsernameError != null) {
        		    writer.WriteTag(3, WireType.LengthDelimited);		
        		    writer.WriteString(UsernameError);
        	    }		
        	    if (PasswordError != null) {
        		    writer.WriteTag(4, WireType.LengthDelimited);		
        		    writer.WriteString(PasswordError);
        	    }		
        	    if (EmailError != null) {
        		    writer.WriteTag(5, WireType.LengthDelimited);		
        		    writer.WriteString(EmailError);
        	    }		
        	    if (CaptchaError != null) {
        		    writer.WriteTag(6, WireType.LengthDelimited);		
        		    writer.WriteString(CaptchaError);
        	    }
        	
            }
        	
            /// <summary>
            /// Tags 1 and 2 are read just as in ErrorMessage, so an ErrorMessage reader can read
            /// the same bytes and skip tags 3 to 6 as unknown.
            /// </summary>
            public void Deserialize(MpbInput reader) {
        		
        		    int num;
        		    WireType wireType;
        		    while (reader.ReadHeader(out num, out wireType)) {
        			    switch (num) {
        				    case 1:				
        				        if (wireType == WireType.Varint) {				
        				            ErrorCode = reader.ReadInt32();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(1, "ErrorCode");
                                }
                            break;
        				    case 2:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            Message = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(2, "Message");
                                }
                            break;
        				    case 3:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            UsernameError = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(3, "UsernameError");
                                }
                            break;
        				    case 4:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            PasswordError = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(4, "PasswordError");
                                }
                            break;
        				    case 5:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            EmailError = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(5, "EmailError");
                                }
                            break;
        				    case 6:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            CaptchaError = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(6, "CaptchaError");
                                }
                            break;
        				    default:				
        				        reader.Skip(num, wireType); 
                            break;
        			    }
        		    }
        		
            }
        	
            /// <summary>
            /// Adds one term for each set field; with ErrorCode 0 and every string null the total
            /// is 0, matching the empty output of Serialize.
            /// </summary>
            public int CalculateSize(object sizeCacheId) {
        		
        		if (cachedSizeId == sizeCacheId) {
        			return cachedSize;				
        		}
        		
        		int num = 0;
        		if (ErrorCode != 0) {
        			num += MpbOutput.GetTagSize(1)+ MpbOutput.GetInt32Size(ErrorCode);
        		} 
        		if (Message != null) {
        			num += MpbOutput.GetTagSize(2)+ MpbOutput.GetStringSize(Message);
        		} 
        		if (UsernameError != null) {
        			num += MpbOutput.GetTagSize(3)+ MpbOutput.GetStringSize(UsernameError);
        		} 
        		if (PasswordError != null) {
        			num += MpbOutput.GetTagSize(4)+ MpbOutput.GetStringSize(PasswordError);
        		} 
        		if (EmailError != null) {
        			num += MpbOutput.GetTagSize(5)+ MpbOutput.GetStringSize(EmailError);
        		} 
        		if (CaptchaError != null) {
        			num += MpbOutput.GetTagSize(6)+ MpbOutput.GetStringSize(CaptchaError);
        		}			
        		
        		this.cachedSizeId = sizeCacheId;
        		this.cachedSize =  num;
        		return num;
        	
            }
        }

        /// <summary>
        /// Request body that Connect builds for method 10: GameId, ConnectionId, UserId, Auth and
        /// PartnerId on tags 1 to 5, all strings.
        /// </summary>
        public class ConnectArgs : IMpbMessage
        {
        		
        	private object cachedSizeId;
        	
            private int cachedSize;

            private string gameId;
            private string connectionId;
            private string userId;
            private string auth;
            private string partnerId;
        	
            public ConnectArgs()
            {
            }
		
        	
            public string GameId { 
            	get { return gameId; }
            	set { gameId = value; }
            }
            
            public string ConnectionId { 
            	get { return connectionId; }
            	set { connectionId = value; }
            }
            
            public string UserId { 
            	get { return userId; }
            	set { userId = value; }
            }
            
            public string Auth { 
            	get { return auth; }
            	set { auth = value; }
            }
            
            public string PartnerId { 
            	get { return partnerId; }
            	set { partnerId = value; }
            }
        	
            /// <summary>
            /// An empty string differs from null here: it is still written with its tag, while a
            /// null field is left out entirely.
            /// </summary>
            public  void Serialize(WriteOnlyMpbOutput writer, object sizeCacheId) {
         
        	    if (GameId != null) {
        		    writer.WriteTag(1, WireType.LengthDelimited);		
        		    writer.WriteString(GameId);
        	    }
        	    if (ConnectionId != null) {
        		    writer.WriteTag(2, WireType.LengthDelimited);		
        		    writer.WriteString(ConnectionId);
        	    }
        	    if (UserId != null) {
        		    writer.WriteTag(3, WireType.LengthDelimited);		
        		    writer.WriteString(UserId);
        	    }
        	    if (Auth != null) {
        		    writer.WriteTag(4, WireType.LengthDelimited);		
        		    writer.WriteString(Auth);
        	    }		
        	    if (PartnerId != null) {
        		    writer.WriteTag(5, WireType.LengthDelimited);		
        		    writer.WriteString(PartnerId);
        	    }
        	
            }
        	
            /// <summary>
            /// Reading back bytes from Serialize restores each non-null field, and null fields stay
            /// null because the fields start null.
            /// </summary>
            public void Deserialize(MpbInput reader) {
        		
        		    int num;
        		    WireType wireType;
        		    while (reader.ReadHeader(out num, out wireType)) {
        			    switch (num) {
        				    case 1:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            GameId = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(1, "GameId");
                                }
                            break;
        				    case 2:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            ConnectionId = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(2, "ConnectionId");
                                }
                            break;
        				    case 3:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            UserId = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(3, "UserId");
                                }
                            break;
        				    case 4:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            Auth = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(4, "Auth");
                                }
                            break;
        				    case 5:				
        				        if (wireType == WireType.LengthDelimited) {				
        				            PartnerId = reader.ReadString();
        				        } else {
                                    throw new MpbException.WrongWireTypeException(5, "PartnerId");
                                }
                            break;
        				    default:				
        				        reader.Skip(num, wireType); 
                            break;
        			    }
        		    }
        		
            }
        	
            /// <summary>
            /// Each non-null field adds tag size plus string size; with only GameId and Auth set,
            /// the total is GetTagSize(1) + GetStringSize(GameId) + GetTagSize(4) +
            /// GetStringSize(Auth).
            /// </summary>
            public int CalculateSize(object sizeCacheId) {
        		
        		if (cachedSizeId == sizeCacheId) {
        			return cachedSize;				
        		}
        		
        		int num = 0;
        		if (GameId != null) {
        			num += MpbOutput.GetTagSize(1)+ MpbOutput.GetStringSize(GameId);
        		} 
        		if (ConnectionId != null) {
        			num += MpbOutput.GetTagSize(2)+ MpbOutput.GetStringSize(ConnectionId);
        		} 
        		if (UserId != null) {
        			num += MpbOutput.GetTagSize(3)+ MpbOutput.GetStringSize(UserId);
        		} 
        		if (Auth != null) {
        			num += MpbOutput.GetTagSize(4)+ MpbOutput.GetStringSize(Auth);
        		} 
        		if (PartnerId != null) {
        			num += MpbOutput.GetTagSize(5)+ MpbOutput.GetStringSize(PartnerId);
        		}			
        		
        		this.cachedSizeId = sizeCacheId;
        		this.cachedSize =  num;
        		return num;
        	
            }
        }
    }
}
