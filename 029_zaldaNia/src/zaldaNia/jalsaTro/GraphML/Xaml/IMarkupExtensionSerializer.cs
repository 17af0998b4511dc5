using System;
using System.Windows;
using System.Windows.Markup;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Xaml;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
    /// <summary>
    /// Represents a strategy for serializing <see cref="N:System.Windows.Markup.XamlExtensionSerializer"/>s used in the GraphML portions.
    /// </summary>
    public interface IMarkupExtensionSerializer
    {
        /// <summary>
		/// Serializes the given item into a <see cref="T:System.String">String</see> representation.
		/// </summary>
		[NotNull] string GetMarkupExtensionValue([NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [NotNull] MarkupExtension extension);

		/// <summary>
		/// Queries the current description of the given value.
		/// </summary>
		/// <param name="context">The underlying context</param>
		/// <param name="extension">the description to check</param>
		/// <returns><code>true</code>, if the serializer associated with the given description can process the given item.
		/// Returns <code>false</code>, otherwise.</returns>
		bool CanSerialize([NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [NotNull] MarkupExtension extension);
    }
}
