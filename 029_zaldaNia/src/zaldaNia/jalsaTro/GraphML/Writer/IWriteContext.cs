using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using zaldaNia.Support.Annotations;
using zaldaNia.Support;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.GraphML.Events;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Serves as the base context interface for all context interfaces used in the serialization process.
    /// </summary>
    /// <remarks>
    /// <p>
    /// Each context holds the currently serialized object instance which may be accessed via <see cref="M:zaldaNia.GraphML.Writer.IWriteContextBase.CurrentObject">CurrentObject</see>.
    /// </p>
    /// <p>
    /// <see cref="M:zaldaNia.GraphML.Writer.IWriteContextBase.ObjectStack">ObjectStack</see> provides access to previously instantiated objects within the serialization of the current XObject.
    /// Some serializations may not instantiate new objects (e.g. property content serializers).
    /// The immediate parent object is exposed via <see cref="M:zaldaNia.GraphML.Writer.IWriteContextBase.ParentObject">ParentObject</see>.
    /// </p>
    /// <p><note type="note">Instances of this interface are stateful and therefore may not be shared across multiple <see cref="N:zaldaNia.GraphML.Writer.IWriteContext">IWriteContext</see>s</note></p>
    /// </remarks>
    public interface IWriteContext : zaldaNia.Support.IContextLookup
    {
        /// <summary>
		/// Returns the stack of objects that were instantiated during the serialization of this element.
		/// </summary>
		/// <remarks>
		/// Enumeration including the <see cref="P:System.Collections.IEnumerator.Current">current</see> one.
		/// </remarks>
		[NotNull] IListEnumerable<object> ObjectStack { get;}

		/// <summary>
		/// Returns the item that needs to be serialized or has last been prepared for serialization by one of the 
		/// serializer instances registered with this context.
		/// </summary>
		/// <remarks>
		/// This property has an arbitrary value (e.g.: initially <c>subject</c>) during the <see cref="P:zaldaNia.GraphML.Writer.IWriteContext.Precedence">Order of Precedence</see>
		/// evaluation and at the beginning of any event handler's <see cref="N:zaldaNia.GraphML.Writer.IQueryHandlerEvent`1">Invoke</see> implementation.
		/// As for other query methods, one may propose another object instance to be serialized (e.g. serializer replacement).
		/// </remarks>
		[CanBeNull]
        object CurrentObject { get;}

		/// <summary>
		/// Provides access to this serialization context's events
		/// </summary>
		[NotNull] WriteEventSource WriteEvents { get;}
		
		/// <summary>
		///  The XML writer used by this context.
		/// </summary>
        [NotNull] IXmlWriter Writer { get;}

        /// <summary>
        /// The graph that is serialized in this write context
        /// </summary>
        [NotNull] zaldaNia.jalsaTro.UI.Model.IGraph Graph { get;}

        /// <summary>
        /// Typed lookup of a value stored under key. The type parameter comes from the key, so
        /// callers need no cast.
        /// </summary>
        T GetContextValue<T>([NotNull] zaldaNia.Support.ContextKey<T> key);

        /// <summary>
        /// Serializes item with the given context, which can be a nested context rather than this
        /// one.
        /// </summary>
        void Serialize<T>([NotNull] IWriteContext context, T item);

    }
}
