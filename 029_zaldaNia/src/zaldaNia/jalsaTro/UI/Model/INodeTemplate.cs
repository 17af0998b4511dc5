using System.Diagnostics.CodeAnalysis;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// This interface defines the methods for setting values concerning node appearance.
	/// </summary>
	public interface INodeTemplate
	{
		///<summary>
		/// Gets and sets the node style of the new <see cref="Model.INode"/>s to create.
		///</summary>
		[NotNull]
		INodeStyle Style { get; set; }

		/// <summary>
		/// Returns a copy of Style, for use when styles are not shared.
		/// </summary>
		[NotNull]
		INodeStyle CloneStyle();

		/// <summary>
		/// When true, new nodes share the same Style instance, so a change to that style affects
		/// all of them.
		/// </summary>
		bool ShareStyleInstance { get; set; }

		/// <summary>
		/// Gets and sets the <see cref="IPortDefaults"/> that will be set to the new <see cref="Model.INode"/>s.
		/// </summary>
		[NotNull]
		IPortDefaults Ports { get; set; }

		/// <summary>
		/// Gets and sets the <see cref="ILabelDefaults"/> that will be set to the new <see cref="Model.INode"/>s.
		/// </summary>
		[NotNull]
		ILabelDefaults Labels { get; set; }

		/// <summary>
		/// Gets and sets the size of the new <see cref="Model.INode"/>s to create.
		/// </summary>
		SizeD Size { get; set; }
	}
}
