/*
 * Declares label placement: a cloneable parameter bound to its model that reports whether it
 * supports a label, and the model that turns a parameter and label into an oriented rectangle.
 */
using System;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
namespace zaldaNia.jalsaTro.UI.Model
{
	public interface ILabelModelParameter : ICloneable
	{
		[NotNull]
		ILabelModel Model
		{
			get;
		}
		bool Supports([NotNull] ILabel label);
	}
	public interface ILabelModel : ITypeLookup
	{
		/// <summary>
		/// Returns an IOrientedRectangle, so a layout may be rotated rather than axis-aligned.
		/// </summary>
		[NotNull]
		IOrientedRectangle GetLabelLayout([NotNull] ILabelModelParameter parameter, [NotNull] ILabel label);
		[NotNull]
		ILabelModelParameter CreateDefaultParameter();
		[NotNull]
		ITypeLookup GetContext([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
	}
}
