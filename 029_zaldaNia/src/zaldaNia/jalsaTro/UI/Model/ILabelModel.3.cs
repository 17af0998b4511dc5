using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Defines how to determine the layout of a label from a label model parameter.
	/// </summary>
	public interface ILabelModel : ILookup
	{
		/// <summary>
		/// Computes the oriented layout of the label from the parameter, without changing the
		/// label.
		/// </summary>
		[NotNull]
		IOrientedSize GetLabelLayout([NotNull] ILabelModelParameter parameter, [NotNull] ILabel label);

		/// <summary>
		/// Used when a label needs a parameter and no other was given; see ITable.AddLabel.
		/// </summary>
		[NotNull]
		ILabelModelParameter CreateDefaultParameter();

		/// <summary>
		/// Gives the lookup context for the label and parameter pair, so services can be resolved
		/// from it.
		/// </summary>
		[NotNull]
		ILookup GetContext([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
	}
}
