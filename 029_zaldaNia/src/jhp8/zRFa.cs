/*
 * This returns a boolean verdict for a Thvs bend within a qhNH context.
 */
namespace jhp8
{
	public interface zRFa
	{
		bool SjbO([Lh03] qhNH context, [Lh03] Thvs bend);
	}
}
