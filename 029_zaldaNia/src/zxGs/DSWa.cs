/*
 * Event arguments carrying a location and a result supplied by handlers; assigning a new result
 * marks the arguments handled.
 */
using zaldaNia.Geometry;

namespace zxGs
{
	public class DSWa : vx7n
	{
		private bool handled;

		private Fx5n result;

		private PointD location;

		public DSWa([Fxfb] ex9E context, PointD location)
			: base(context)
		{
			SetLocation(location);
		}

		[CanBeNull]
		public Fx5n zSWL
		{
			get
			{
				return result;
			}
			set
			{
				// Null is rejected, and assigning the same instance again leaves the handled flag
				// unchanged.
				if (value == null)
				{
					throw new System.ArgumentNullException("value");
				}
				if (result != value)
				{
					result = value;
					handled = true;
				}
			}
		}

		public PointD KSWy()
		{
			return location;
		}

		private void SetLocation(PointD location)
		{
			this.location = location;
		}

		public bool kSWr()
		{
			return handled;
		}

		public void iSWo(bool handled)
		{
			this.handled = handled;
		}
	}
}
