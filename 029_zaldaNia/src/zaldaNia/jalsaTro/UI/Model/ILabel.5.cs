using System.Diagnostics.CodeAnalysis;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// This interface represents a label at a <see cref="ILabelOwner" />.
	/// </summary>
	public interface ILabel : IModelItem
	{ 
		/// <summary>
		/// Gets the layout of this instance.
		/// </summary>
		[NotNull]
		IOrientedSize Layout { get; }

		/// <summary>
		/// Gets the visual style of this instance.
		/// </summary>
		[NotNull]
		ILabelStyle Style { get; }

		/// <summary>
		/// Gets the preferred size of this instance.
		/// </summary>
		SizeD PreferredSize { get; }

		/// <summary>
		/// Gets the owning <see cref="ILabelOwner"/> instance.
		/// </summary>
		ILabelOwner Owner { get; }

		/// <summary>
		/// Gets the text of this <see cref="ILabel"/> instance.
		/// </summary>
		[NotNull]
		string Text { get; }

		/// <summary>
		/// Gets the LabelModelParameter of this <see cref="ILabel"/> instance.
		/// </summary>
		[NotNull]
		ILabelModelParameter LabelModelParameter { get; }
	}
}
