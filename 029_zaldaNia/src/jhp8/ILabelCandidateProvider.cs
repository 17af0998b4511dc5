/*
 * Lists candidate layout parameters for a label under a label model.
 */
using System.Collections.Generic;

namespace jhp8
{
	public interface ILabelCandidateProvider
	{
		[Lh03]
		IEnumerable<JhF0> GetParameters([Lh03] HhBW label, [Lh03] ILabelModel model);
	}
}
