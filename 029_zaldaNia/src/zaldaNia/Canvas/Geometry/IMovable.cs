using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Geometry {
	/// <summary>
	/// An object that can be moved by a delta.
	/// </summary>
	public interface IMovable {
		/// <summary>
		/// Moves the object by the given delta.
		/// </summary>
		bool Move(PointD delta);
	}
}
