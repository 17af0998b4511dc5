using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Indicates an error that occurred somewhere while serializing an object to GraphML.
    /// </summary>
    [Serializable]
    public class GraphMLWriteException : System.IO.IOException
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public GraphMLWriteException() { }
        /// <summary>
        /// Constructs a new instance with the given descriptive message.
        /// </summary>
        /// <param name="message">a descriptive message</param>
        public GraphMLWriteException(string message) : base(message) { }
        /// <summary>
        /// Constructs a new instance with the given descriptive message that wraps an <code>inner</code> exception and describes the cause of the current exception.
        /// </summary>
        /// <param name="message">a descriptive message</param>
        /// <param name="inner">cause the wrapped exception</param>
        public GraphMLWriteException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Constructs a new instance from deserializing an exception from a stream.
        /// </summary>
        protected GraphMLWriteException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
