/*
 * Public contract marked NotNull throughout: an object property and three methods, each pairing a
 * label-named argument with a node layout.
 */
using zaldaNia.Annotations;

namespace qAP9
{
	public interface uq4l
	{
		[NotNull]
		object RjDA { get; }
		[NotNull]
		nhmK HjEM([param: NotNull] Bhm5 labelSize, [param: NotNull] eAYX nodeLayout, [param: NotNull] object param);
		[NotNull]
		qqOh ejEi([param: NotNull] gAYd labelLayout, [param: NotNull] eAYX nodeLayout);
		[NotNull]
		object GjEb([param: NotNull] nhmK labelBounds, [param: NotNull] eAYX nodeLayout);
	}
}
