/*
 * Exceptions for message encoding. The nested wrong-wire-type error puts the tag number and
 * expected message type in its text, and IOException carries a plain message.
 */
using System;

namespace PlayerIOClient.Internal.MPB
{
	internal class MpbException : Exception
	{
		internal MpbException(string message) : base(message) {}
		
		
		public class WrongWireTypeException : MpbException
		{
			public WrongWireTypeException(int fieldNumber, string messageType)
				: base("Unable to read message; Tag " + fieldNumber +
					   " was of wrong wiretype. Are you sure you can deserialize the stream as a " +
					   messageType + "?") {}
		}
		
		public class IOException : MpbException
		{
			public IOException(string message) : base(message) {}
		}
	}
}
