using System;

namespace Amy
{
    /// <summary>
    /// A reply from the chat service that the assistant can't use; the message is the service's finish reason.
    /// </summary>
    public class AmyException : Exception
    {
        public AmyException(string message) : base(message)
        {
        }
    }
}
