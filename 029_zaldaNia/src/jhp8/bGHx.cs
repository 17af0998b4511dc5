/*
 * Operates on an object subject within an NhT5 context; only aYbk accepts a null subject.
 */
namespace jhp8
{
	public interface bGHx
	{
		UGAV VYXh([Lh03] NhT5 context, [Lh03] object subject);

		void TYXR([Lh03] NhT5 context, [Lh03] object subject);

		[CanBeNull]
		FGHX aYbk([Lh03] NhT5 context, [CanBeNull] object subject);
	}
}
