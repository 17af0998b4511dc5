namespace zaldaNia.jalsaTro.UI.Drawing.Common
{
    using zaldaNia.Canvas.Model;
    using zaldaNia.Support;
    using zaldaNia.jalsaTro.UI.Drawing;
    
    /// <summary>
    /// An <see cref="IUserTagProvider"/> that provides no tags.
    /// </summary>
    public sealed class NullUserTagProvider : IUserTagProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NullUserTagProvider"/> class.
        /// </summary>
        public NullUserTagProvider()
        {
        }

        /// <summary>
        /// The shared instance of this provider.
        /// </summary>
        public static readonly NullUserTagProvider Instance = new NullUserTagProvider();
        
        /// <summary>
        /// Implements this interface to return the user tag.
        /// </summary>
        /// <param name="forItem">The item whose tag is requested</param>
        /// <param name="context">A context this tag is requested in; usually some canvas instance.</param>
        /// <returns>always <see langword="null"/></returns>
        /// <see cref="IUserTagProvider"/>
        public object GetUserTag(IModelItem forItem, ILookupSource context)
        {
            // Every item reads as having no tag, whatever its lookup holds.
            return null;
        }
        
        /// <summary>
        /// Implements this interface to set a new user tag. This implementation does not store the tag.
        /// </summary>
        /// <param name="forItem">The item whose tag is about to be set</param>
        /// <param name="newTag">The tag</param>
        /// <param name="context">A context this tag is set in; usually some canvas instance.</param>
        /// <returns>always false, so other implementations should process this call as well</returns>
        /// <see cref="IUserTagProvider"/>
        public bool SetUserTag(IModelItem forItem, object newTag, ILookupSource context)
        {
            // Never stores anything, so callers must not rely on the tag being kept.
            return false;
        }
    }
}
