using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// This interface defines the defaults for new edges.
	/// </summary>
	public interface IEdgeTemplate
	{
		/// <summary>
		/// Gets the port defaults for new edges.
		/// </summary>
		[NotNull]
		IPortDefaults Ports { get; set; }

		/// <summary>
		/// Gets the label defaults for new edges.
		/// </summary>
		[NotNull]
		ILabelDefaults Labels { get; set; }

		/// <summary>
		/// Defines the visual representation of new edges.
		/// </summary>
		[NotNull]
		IEdgeStyle Style { get; set; }

		/// <summary>
		/// Returns a copy of Style; which style new edges get depends on ShareStyleInstance.
		/// </summary>
		[NotNull]
		IEdgeStyle CloneStyle();

		/// <summary>
		/// Specifies whether this instance uses a shared <see cref="IEdgeStyle"/> instance.
		/// </summary>
		bool ShareStyleInstance { get; set; }
	}
}
