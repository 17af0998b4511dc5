/*
 * Exception thrown when a value cannot be written in the requested markup form. It derives from
 * IOException and has the standard constructor set, including the protected serialization
 * constructor needed by [Serializable].
 */
namespace zxGs
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;

    [Serializable]
    public class MarkupWriteException : IOException
    {
        public MarkupWriteException() { }
        public MarkupWriteException([CanBeNull] string message) : base(message) { }
        public MarkupWriteException([CanBeNull] string message, [CanBeNull] Exception inner) : base(message, inner) { }
        protected MarkupWriteException([Fxfb] SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
