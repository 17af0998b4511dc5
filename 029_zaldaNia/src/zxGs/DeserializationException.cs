/*
 * Exception raised when XML input cannot be turned into a value; since it derives from
 * IOException, handlers for I/O failures also catch it.
 */
namespace zxGs
{
	using System;
	using System.Runtime.Serialization;
	using Exception = System.Exception;
	using IOException = System.IO.IOException;

	[Serializable()]
	public class DeserializationException : IOException
	{
		public DeserializationException()
		{
		}

		public DeserializationException(
			[Fxfb] string message) : base(message)
		{
		}

		public DeserializationException(
			[Fxfb] string message,
			[CanBeNull] Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Rebuilds the exception when it is itself deserialized.
		/// </summary>
		protected DeserializationException(
			[Fxfb] SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
