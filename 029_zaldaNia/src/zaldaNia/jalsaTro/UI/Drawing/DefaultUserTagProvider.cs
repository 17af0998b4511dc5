namespace zaldaNia.jalsaTro.UI.Drawing
{
	using zaldaNia.Canvas.Model;
	using zaldaNia.Support;
    
	/// <summary>
	/// An <see cref="IUserTagProvider"/> that reads and writes the tag of an item's <see cref="ITaggable"/>.
	/// </summary>
	public sealed class DefaultUserTagProvider : IUserTagProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DefaultUserTagProvider"/> class.
		/// </summary>
		public DefaultUserTagProvider()
        {
        }

        /// <summary>
        /// The shared instance of this provider.
        /// </summary>
        public static readonly DefaultUserTagProvider Instance = new DefaultUserTagProvider();

        /// <summary>
        /// Implements this interface to return the user tag.
        /// </summary>
        /// <param name="item">The item whose tag is requested</param>
        /// <param name="context">A context this tag is requested in; usually some canvas instance.</param>
        /// <returns>the corresponding tag</returns>
        /// <see cref="IUserTagProvider"/>
        public object GetUserTag(IModelItem item, ILookupSource context)
        {
            // An item without an ITaggable lookup has no tag, so null is returned instead of
            // throwing.
            var taginfo = item.Lookup(typeof (ITaggable)) as ITaggable;
            if (taginfo != null)
            {
                return taginfo.Tag;
            }
            return null;
        }

        /// <summary>
        /// Implements this interface to set a new user tag. It is not required to actually
        /// set the user tag but doing so may provide performance benefits with regards
        /// to other <see cref="IUserTagProvider"/> implementations.
        /// </summary>
        /// <param name="forItem">The item whose tag is about to be set</param>
        /// <param name="newTag">The tag</param>
        /// <param name="context">A context this tag is set in; usually some canvas instance.</param>
        /// <returns>true if this provider takes care of setting the tag or false if
        /// other implementations should process this call as well</returns>
        /// <see cref="IUserTagProvider"/>
        public bool SetUserTag(IModelItem forItem, object newTag, ILookupSource context)
        {
            var taginfo = forItem.Lookup(typeof(ITaggable)) as ITaggable;
            if (taginfo != null)
           	{
                // Returns true only if the tag reads back as the same reference, so a tag object
                // that replaces or rejects the value reports false and lets other providers handle
                // the call.
                taginfo.Tag = newTag;
                return taginfo.Tag == newTag;
             }
             // False signals that other providers should process the call as well.
             return false;
        }
    }
}
