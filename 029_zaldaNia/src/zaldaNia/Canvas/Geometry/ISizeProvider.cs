/*
 * Defines a read-only size and, building on it, read-only anchor and up-direction values.
 */
using System.Windows;

namespace zaldaNia.Canvas.Geometry
{
	public interface ISizeProvider
	{
		double Width { get; }

		double Height { get; }
	}

	public interface IAnchoredBoundsReader : ISizeProvider
	{
		double AnchorX { get; }

		double AnchorY { get; }

		double UpX { get; }

		double UpY { get; }
	}
}
