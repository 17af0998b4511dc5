using zaldaNia.Annotations;

namespace qAP9
{
	public interface uq4l
	{
		[Ohps]
		object RjDA { get; }
		[Ohps]
		nhmK HjEM([param: Ohps] Bhm5 labelSize, [param: Ohps] eAYX nodeLayout, [param: Ohps] object param);
		[Ohps]
		qqOh ejEi([param: Ohps] gAYd labelLayout, [param: Ohps] eAYX nodeLayout);
		[Ohps]
		object GjEb([param: Ohps] nhmK labelBounds, [param: Ohps] eAYX nodeLayout);
	}
}
