using zaldaNia.Algorithms;
using qAP9;

namespace qAP9{
	public interface ClaR
	{
		void njip([Ohps] LqyC graph, [Ohps] TVhJ layers, [Ohps] pVhg ldp, [Ohps] Iqqv itemFactory);
	}
}
