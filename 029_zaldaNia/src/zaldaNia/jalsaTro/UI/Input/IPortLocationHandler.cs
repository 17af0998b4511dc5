using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// A callback by which clients may control the movement of ports within an input mode.
	/// </summary>
	public interface IPortLocationHandler
	{
		/// <summary>
		/// Called when a port is moved.
		/// </summary>
		/// <param name="context">The snap controller.</param>
		/// <param name="args">Carries information about the event.</param>
		/// <param name="suggestedLocation">The new (suggested) location of the port.</param>
		/// <param name="port">The port which will be moved.</param>
		void HandlePortLocation([NotNull] SnapController context, [NotNull] SnapSearchEventArgs args, PointD suggestedLocation, [NotNull] IPort port);
	}
}
