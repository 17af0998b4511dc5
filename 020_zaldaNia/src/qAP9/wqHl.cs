using zaldaNia.Annotations;

namespace qAP9
{
	public interface wqHl
	{
		void Initialize([Ohps] LqyC graph, [Ohps] TVhJ layers, [Ohps] pVhg ldp);
		double QjrG([Ohps] LqyC graph, [Ohps] UVhs layer, [Ohps] pVhg ldp, [Nhpn] rAp6 left, [Nhpn] rAp6 right);
		void TjeK([Ohps] LqyC graph, [Ohps] TVhJ layers, [Ohps] pVhg ldp);
	}
}
