/*
 * Public contract: Initialize and TjeK take graph, layers and ldp; QjrG returns a double and
 * accepts null left or right.
 */
using zaldaNia.Annotations;

namespace qAP9
{
	public interface wqHl
	{
		void Initialize([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp);
		double QjrG([NotNull] LqyC graph, [NotNull] UVhs layer, [NotNull] pVhg ldp, [CanBeNull] rAp6 left, [CanBeNull] rAp6 right);
		void TjeK([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp);
	}
}
