using System.Diagnostics.CodeAnalysis;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Defaults for new rows or columns; Size and MinimumSize follow the same rule as
	/// ITable.CreateRow, where the size must be at least the minimum.
	/// </summary>
	public interface IStripeTemplate
	{
		/// <summary>
		/// Gets and sets the insets of the new <see cref="IStripe"/>s to create.
		/// </summary>
		InsetsD Insets { get; set; }

		/// <summary>
		/// Gets and sets the size of the new <see cref="IStripe"/>s to create.
		/// </summary>
		double Size { get; set; }

		/// <summary>
		/// Gets and sets the minimum size of the new <see cref="IStripe"/>s to create.
		/// </summary>
		double MinimumSize { get; set; }

		/// <summary>
		/// Gets and sets the Labels that will be set to the new <see cref="IStripe"/>s.
		/// </summary>
		[NotNull]
		ILabelDefaults Labels { get; set; }

		/// <summary>
		/// Gets and sets the <see cref="INodeStyle"/> that will be set to the new <see cref="IStripe"/>s.
		/// </summary>
		[NotNull]
		INodeStyle Style { get; set; }

		/// <summary>
		/// Set to true to use the same <see cref="Style"/> instance for multiple <see cref="IStripe"/> instances,
		/// false to create a copy of <see cref="Style"/> for every <see cref="IStripe"/>that is created.
		/// </summary>

		bool ShareStyleInstance { get; set; }

		/// <summary>
		/// Returns a copy of Style, for use when ShareStyleInstance is false.
		/// </summary>
		[NotNull]
		INodeStyle CloneStyle();
	}
}
