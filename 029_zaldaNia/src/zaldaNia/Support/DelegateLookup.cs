namespace zaldaNia.Support
{
    /// <summary>
    /// Represents an object that can find lookup values for itself.
    /// </summary>
    public class DelegateLookup : ILookupSource
    {
        /// <summary>
        /// Handed unchanged to the handler as its first argument. It may be null.
        /// </summary>
        private object subject;
        /// <summary>
        /// When this is null, every lookup returns null instead of throwing.
        /// </summary>
        private LookupHandler handler;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateLookup"/> class.
        /// </summary>
        /// <param name="handler">The handler.</param>
        public DelegateLookup(LookupHandler handler)
        {
            // The subject stays null until Subject is set.
            this.handler = handler;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateLookup"/> class.
        /// </summary>
        /// <param name="handler">The handler to call when a Lookup is requested from this instance.</param>
        /// <param name="subject">The subject for which to look up context objects.</param>
        public DelegateLookup(LookupHandler handler, object subject)
        {
            this.subject = subject;
            this.handler = handler;
        }

        /// <summary>
        /// Gets or sets the subject for which to look up context objects.
        /// </summary>
        public object Subject
        {
            get { return subject; }
            set { this.subject = value; }
        }

        /// <summary>
        /// Gets or sets the handler to call when a Lookup is requested from this instance.
        /// </summary>
        public LookupHandler Handler
        {
            get { return handler; }
            set { this.handler = value; }
        }

        /// <summary>
        /// Tries to return an interface of the specified type that is
        /// implemented by this instance.
        /// </summary>
        /// <param name="type">Type of object to return information about.</param>
        /// <returns>
        /// An interface or object that provides additional functionality for
        /// operating on this instance of the object or <see langword="null"/>
        /// if the object doesn't provide any interfaces of the specified type.
        /// </returns>
        public object Lookup(System.Type type)
        {
            // The handler decides the result, including returning null for types it does not
            // support.
            return handler != null ? handler(subject, type) : null;
        }
    }
}
