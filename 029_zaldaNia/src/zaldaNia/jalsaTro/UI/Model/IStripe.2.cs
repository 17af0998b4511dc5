using System.Diagnostics.CodeAnalysis;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// A base interface for table rows and columns.
	/// </summary>
	public interface IStripe : ILabelOwner
	{    
		/// <summary>
		/// Padding inside the stripe, as set through ITable.SetStripeInsets.
		/// </summary>
		InsetsD Insets { get; }

		/// <summary>
		/// Gives access to the layout of a row or column.
		/// </summary>
		[NotNull]
		IRectangle Layout { get; }
        
		/// <summary>
		/// This is the visual representation of a row or column.
		/// </summary>
		/// <remarks>
		/// Every stripe has a visual representation that is independent from the rest of the visualization.
		/// </remarks>
		[NotNull] INodeStyle Style { get; }

		/// <summary>
		/// The height or width of the row or column respectively.
		/// </summary>
		double Size { get; }

		/// <summary>
		/// The minimum height or width of the row or column respectively.
		/// </summary>
		double MinimumSize { get; }

		/// <summary>
		/// The table this row or column belongs to.
		/// </summary>
		[CanBeNull]
		ITable Table { get; }
	}
}
