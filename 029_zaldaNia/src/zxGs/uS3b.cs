/*
 * Fixes the point-handle wrapper to Fx5n and adds only the constructor.
 */
using zaldaNia.Geometry;
using zaldaNia.Utils;

namespace zxGs
{
	public abstract class uS3b : bS3R<Fx5n>, Fx5n, Gx5F
	{
		protected uS3b([Fxfb] Fx5n wrappedHandler)
			: base(wrappedHandler)
		{
		}
	}
}
