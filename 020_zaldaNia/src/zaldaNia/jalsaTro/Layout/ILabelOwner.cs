namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Declares a YRectangle box, an OrientedRectangle box and a settable UserData object.
	/// </summary>
	public interface ILabelOwner {
		zaldaNia.jalsaTro.Algorithms.Geometry.YRectangle Box { get; }
		zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle OrientedBox { get; }
		object UserData { get; set; }
	}
}
