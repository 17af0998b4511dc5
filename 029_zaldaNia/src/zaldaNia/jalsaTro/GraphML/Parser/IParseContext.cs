using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Xml.Linq;
using zaldaNia.Support.Annotations;
using zaldaNia.Support;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.GraphML.Parser.EventHandlers;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
    /// <summary>
	/// Base interface for all context classes used in the deserialization process 
	/// </summary>
	/// <remarks>
	/// Provides access to the collection of items used so far in the deserialization
	/// of the current node. The first item in the result collection is the instance
	/// that will be finally returned. Any modifications to properties must target this
	/// instance, though nested additions to collections offered by this instance by contrast
	/// may and should be made to the first nested context that supports the given <see cref="N:zaldaNia.GraphML.Parser.ICollectionContext">ICollectionContext</see>.
	/// </remarks>
	public interface IParseContext : zaldaNia.Support.IContextLookup
  {
    /// <summary>
		/// Returns the stack of objects that were instantiated during the deserialization of this node.
		/// </summary>
		/// <value>Enumeration including the <see cref="P:System.Collections.IEnumerator.Current">current</see> one.</value>
		[NotNull] IListEnumerable<object> ObjectStack { get;}

		/// <summary>
		/// Returns the item that has last been put onto the <see cref="P:zaldaNia.GraphML.Parser.IParseContextBase.ObjectStack">ObjectStack</see> by one of the 
		/// deserializer instances registered with this context.
		/// </summary>
		/// <remarks>
		/// This property has an invalid value (<c>null</c>) during the <see cref="P:zaldaNia.GraphML.Parser.IParseContext.Precedence">Order of Precedence</see>
		/// evaluation and at the beginning of any event handler's <see cref="N:zaldaNia.GraphML.Parser.IDeserializationPropertyHandler`2">Invoke</see> implementation.
		/// </remarks>
        [CanBeNull] object CurrentObject { get;}

		/// <summary>
		/// Provides access to this deserialization context's events
		/// </summary>
		[NotNull] ParseEventSource ParseEvents { get;}

		/// <summary>
		/// The graph that gets populated in this parse context
		/// </summary>
        [NotNull] zaldaNia.jalsaTro.UI.Model.IGraph Graph { get;}

        /// <summary>
        /// Typed lookup of a value stored under key. The type parameter comes from the key, so
        /// callers need no cast.
        /// </summary>
        T GetContextValue<T>([NotNull] zaldaNia.Support.ContextKey<T> key);

        /// <summary>
        /// Turns targetNode into a T through the deserializer chain. The context is passed
        /// explicitly so that a nested context can be used in place of this one.
        /// </summary>
        T Deserialize<T>([NotNull] IParseContext context, [NotNull] XObject targetNode);
    }
}
