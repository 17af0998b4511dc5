/*
 * Supplies groupings for the grouping ids it reports as applicable.
 */
using System.Collections.Generic;

namespace JetBrains.Diagramming.DiagramsAPI.GraphGrouping
{
	public interface IGraphGroupingProvider
	{
		bool IsApplicable(GroupingId id);

		ICollection<IGraphGrouping> GetGroupings();
	}
}
