namespace zaldaNia.Viewer
{
	/// <summary>
	/// Convenience helpers for sizes.
	/// </summary>
	public static class DimensionConverter
	{
		/// <summary>
		/// Modifies this size to have the provided dimension.
		/// </summary>
		public static void Resize([NotNull] this MutableSize size, double newWidth, double newHeight)
		{
			size.Width = newWidth;
			size.Height = newHeight;
		}


		/// <summary>
		/// Modifies this size to have the same dimension as another size.
		/// </summary>
		public static void Resize([NotNull] this MutableSize size, [NotNull] ISize newSize)
		{
			size.Width = newSize.Width;
			size.Height = newSize.Height;
		}

		/// <summary>
		/// Only width and height are copied into a new value, so later changes to the source size
		/// do not affect the result.
		/// </summary>
		public static zaldaNia.Geometry.SizeD ToSizeD([NotNull] this ISize size)
		{
			return new zaldaNia.Geometry.SizeD(size.Width, size.Height);
		}

		/// <summary>
		/// True if either dimension is NaN; infinities are not checked.
		/// </summary>
		internal static bool HasNaN(zaldaNia.Geometry.SizeD a)
		{
			return double.IsNaN(a.Width) || double.IsNaN(a.Height);
		}
	}
}
