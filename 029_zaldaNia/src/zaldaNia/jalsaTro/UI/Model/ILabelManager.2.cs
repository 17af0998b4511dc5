using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Manages the labels of an item.
	/// </summary>
	public interface ILabelManager {

		/// <summary>
		/// Constructs a new label.
		/// </summary>
		[NotNull]
		ILabel AddLabel([NotNull] ILabelModelParameter labelModelParameter, [NotNull] ILabelStyle style, [NotNull] string text, SizeD preferredSize, [CanBeNull] object tag);

		/// <summary>
		/// Updates the label's text.
		/// </summary>
		void SetLabelText([NotNull] ILabel label, [NotNull] string text);

		/// <summary>
		/// Updates the label's tag.
		/// </summary>
		void SetLabelTag([NotNull] ILabel label, [CanBeNull] object newTag);

		/// <summary>
		/// Changes the label's model parameter.
		/// </summary>
		void SetLabelModelParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);

		/// <summary>
		/// Updates the label's preferred size.
		/// </summary>
		void SetLabelSize([NotNull] ILabel label, double width, double height);

		/// <summary>
		/// Sets the given style to given label overriding its current style.
		/// </summary>
		void SetStyle([NotNull] ILabel label, [NotNull] ILabelStyle style);

		/// <summary>
		/// Removes the given label.
		/// </summary>
		void RemoveLabel([NotNull] ILabel label);

		/// <summary>
		/// Removes all labels.
		/// </summary>
		void ClearLabels();
	}
}
