/*
 * Adapts the point-handle wrapper to sxO6 by forwarding mSUN, V0Z5 and e0Z9 to the wrapped handle,
 * with both properties exposed read-only.
 */
using zaldaNia.Geometry;
using zaldaNia.Utils;

namespace zxGs
{
	public abstract class hS3a : bS3R<sxO6>, sxO6, Gx5F
	{
		protected hS3a([Fxfb] sxO6 wrappedHandle)
			: base(wrappedHandle)
		{
		}

		public virtual nxHS mSUN
		{
			get
			{
				return eS3K.mSUN;
			}
		}

		public virtual System.Windows.Input.Cursor V0Z5
		{
			get
			{
				return eS3K.V0Z5;
			}
		}

		public virtual void e0Z9(f3bg args)
		{
			eS3K.e0Z9(args);
		}
	}
}
