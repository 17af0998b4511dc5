using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// The public and instance bound interface to the graph node styles defaults.
	/// </summary>
	public interface INodeDefaults {
		/// <summary>
		/// Currently associated style defaults.
		/// </summary>
		[NotNull]
		INodeStyle Style { get; set; }

		/// <summary>
		/// Returns the style instance to apply to a node.
		/// </summary>
		/// <returns>the resulting style</returns>
		[NotNull]
		INodeStyle CloneStyle();

		/// <summary>
		/// Allows control over style instance sharing capabilities.
		/// </summary>
		/// <remarks>
		/// If set to 'true' different style instances using the same parameters will be combined to the same instance in memory.
		/// </remarks>
		bool ShareStyleInstance { get; set; }

		/// <summary>
		/// The style defaults related to each node <see cref="zaldaNia.jalsaTro.UI.Model.IPort">
		/// 	port
		/// 	</see>.
		/// </summary>
		[NotNull]
		IPortDefaults Ports { get; set; }

		/// <summary>
		/// The style defaults related to each node <see cref="zaldaNia.jalsaTro.UI.Model.ILabel">
		/// 	label
		/// 	</see>.
		/// </summary>
		[NotNull]
		ILabelDefaults Labels { get; set; }

		/// <summary>
		/// The default size of nodes.
		/// </summary>
		/// <value>The size.</value>
		zaldaNia.Canvas.Geometry.Structs.SizeD Size { get; set; }
	}
}
