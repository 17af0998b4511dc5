using System;

namespace zaldaNia.jalsaTro.Layout.Organic {
	/// <summary>
	/// The default value is Random.
	/// </summary>
	public enum InitialPlacement : sbyte {
		/// <summary>
		/// Randomizes the initial placement of the elements.
		/// </summary>
		Random = 0,
		///<summary>
		/// Sets all coordinates to zero.
		/// </summary>
		Zero = 1,
		///<summary>
		/// Uses the coordinates given as initial coordinate.
		/// </summary>
		AsIs = 2
	}
}
