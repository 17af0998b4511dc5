using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Defines how to determine the location of a port.
	/// </summary>
	public interface IPortLocationModel : ILookup
	{
    	/// <summary>
    	/// Returns the actual location for a given <see cref="IPort"/> and a given
    	/// <see cref="IPortLocationModelParameter"/>.
    	/// </summary>
        PointD GetLocation([NotNull] IPort port, [NotNull] IPortLocationModelParameter parameter);

        /// <summary>
        /// Inverse of GetLocation: converts an absolute location into a parameter relative to the
        /// owner.
        /// </summary>
        [NotNull]
        IPortLocationModelParameter CreateParameter([NotNull] IPortOwner portOwner, PointD location);

		/// <summary>
		/// Gives the lookup context for the port and parameter pair.
		/// </summary>
		[NotNull]
		ILookup GetContext([NotNull] IPort port, [NotNull] IPortLocationModelParameter parameter);
	}
}
