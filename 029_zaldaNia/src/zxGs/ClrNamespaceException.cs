using System;

namespace zxGs
{
    /// <summary>
    /// Thrown when a clr-namespace declaration cannot be parsed.
    /// </summary>
    public class ClrNamespaceException : InvalidOperationException
    {
        public ClrNamespaceException()
        {
        }

        /// <summary>
        /// The resolver passes the unparsable clr-namespace token as the message.
        /// </summary>
        public ClrNamespaceException([CanBeNull] string message) : base(message)
        {
        }
    }
} /* End of File */
