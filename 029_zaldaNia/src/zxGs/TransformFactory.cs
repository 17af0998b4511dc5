namespace zxGs
{
	/// <summary>
	/// Provides factory methods for very common <see cref="T:System.Windows.Media.Transform"/> instances.
	/// <p>
	/// This class also avoid additional memory allocations when often used instances can be shared.
	/// </p>
	/// </summary>
	/// <seealso cref="T:System.Windows.Media.Transform"/>
	public static class TransformFactory
	{
		/// <summary>
		/// This scale factor is 1/sqrt(3), roughly 0.577.
		/// </summary>
		private static readonly double IsometricSquash = 1/System.Math.Sqrt(3); /* = 0.577350269189626 = sqrt(3) / 3 */

		/// <summary>
		/// Returns an identity transformation, that does not change geometries.
		/// </summary>
		[Fxfb]
		public static System.Windows.Media.Transform Identity
		{
			get
			{
				return System.Windows.Media.Transform.Identity;
			}
		}

		/// <summary>
		/// Returns a transformation specific to isometric edges.
		/// <p>
		/// This transformation consists of a 45 degree clockwise rotation combined with a 30 degree squash.
		/// </p>
		/// </summary>
		[Fxfb]
		public static System.Windows.Media.Transform Isometric
		{
			get
			{
				// A new group is built on every access, so callers may modify the result without
				// affecting one another.
				var transformGroup = new System.Windows.Media.TransformGroup();
				// The rotation is added first, so it is applied before the vertical squash.
				transformGroup.Children.Add(new System.Windows.Media.RotateTransform(45));
				transformGroup.Children.Add(new System.Windows.Media.ScaleTransform(1, IsometricSquash));
				return transformGroup;
			}
		}
	}
}
