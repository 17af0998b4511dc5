/*
 * Eight sbyte-backed attachments, numbered 0 to 7; LeadingOffset holds zero and is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum BusAttachment : sbyte {
		LeadingOffset = 0,
		Leading = 1,
		Center = 2,
		Median = 3,
		Trailing = 4,
		TrailingOffset = 5,
		TrailingOnBus = 6,
		LeadingOnBus = 7
	}
}
