using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
	/// <summary>Interface for an object that has an axis-aligned bounding
	/// box. </summary>
	/// <remarks>
	/// <para>Objects that implement this interface return their dimension
	/// via the <code>BoundingBox</code> property.
	/// </para>
	/// </remarks>
	public interface IBoundingBoxProvider
	{
		/// <summary>
		/// Axis-aligned box of the object. It holds no orientation.
		/// </summary>
		RectangleD BoundingBox
		{ get; }
	}
}
