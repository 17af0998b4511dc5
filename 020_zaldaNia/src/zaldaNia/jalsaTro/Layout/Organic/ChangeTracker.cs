using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// The clock of one <see cref="OrganicLayouter"/> run: the milliseconds since it was made. Written from its caller.
	/// </summary>
	public class ChangeTracker
	{
		private readonly long start = MathUtils.CurrentTimeMillis();

		public virtual long GetElapsedTime()
		{
			return MathUtils.CurrentTimeMillis() - start;
		}
	}
}
