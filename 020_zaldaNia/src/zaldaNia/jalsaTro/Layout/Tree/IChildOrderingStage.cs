/*
 * A subtree layout strategy that also exposes a non-generic comparer for children.
 */
using System.Collections;

namespace zaldaNia.jalsaTro.Layout.Tree {
	public interface IChildOrderingStage : ISubtreeLayoutStrategy {
		IComparer GetChildComparer();
	}
}
