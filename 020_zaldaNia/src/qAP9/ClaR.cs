/*
 * Declares a public contract with one void method whose four arguments (graph, layers, ldp, item
 * factory) are all marked non-null.
 */
using zaldaNia.Algorithms;
using qAP9;

namespace qAP9{
	public interface ClaR
	{
		void njip([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp, [NotNull] Iqqv itemFactory);
	}
}
