using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// This interface defines the methods for editing labels.
	/// </summary>
	public interface ILabelEditor
	{ 
		/// <summary>
		/// Create a new <see cref="ILabel"/> instance with the given parameters.
		/// </summary>
		/// <param name="labelModelParameter">The Label location parameter of the label.</param>
		/// <param name="style">The <see cref="ILabelStyle"/> of the label.</param>
		/// <param name="text">The text of the label.</param>
		/// <param name="preferredSize">The preferred size of the label.</param>
		/// <param name="tag">The tag of the label.</param>
		[NotNull]
		ILabel AddLabel([NotNull] ILabelModelParameter labelModelParameter,
		                [NotNull] ILabelStyle style, [NotNull] string text,
		                SizeD preferredSize, [CanBeNull] object tag);

		/// <summary>
		/// Changes the text of the label.
		/// </summary>
		void SetText([NotNull] ILabel label, [NotNull] string text);

		/// <summary>
		/// Sets the tag for the given label.
		/// </summary>
		/// <param name="label">The label.</param>
		/// <param name="newTag">The tag.</param>
		void SetTag2([NotNull] ILabel label, [CanBeNull] object newTag);

		/// <summary>
		/// Changes the model parameter of the label.
		/// </summary>
		void SetParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);

		/// <summary>
		/// Changes the preferred size of the label.
		/// </summary>
		void SetPreferredSize([NotNull] ILabel label, double width, double height);

		/// <summary>
		/// Changes the style of the label.
		/// </summary>
		void SetStyle([NotNull] ILabel label, [NotNull] ILabelStyle style);

		/// <summary>
		/// Removes the given label from the model.
		/// </summary>
		void RemoveLabel([NotNull] ILabel label);

		/// <summary>
		/// Removes all labels.
		/// </summary>
		void ClearLabels();
	}
}
