/*
 * Prepares a grouped graph that has table information for a layout, and restores it afterwards.
 * Prepare must run before Restore. Prepare hides the table groups whose table reports kYFS, and
 * registers for every other node the nearest ancestor that is not hidden, or its QlQB mapping,
 * under ilQE. Restore fits each hidden group to its cells, re-routes its edges and registers again
 * the provider that was there before.
 */
using System;

namespace qAP9
{
	/// <summary>
	/// Prepares a graph with tables for a layout and restores it afterwards. Table groups that are
	/// marked accordingly are hidden during the layout, and every other node is mapped to the
	/// nearest enclosing group that is not hidden. Afterwards the hidden groups are shown again,
	/// their bounds are fitted to their rows and columns and their edges are re-routed.
	/// </summary>
	internal class TableGroupHandler
	{
		private LqyC graph;
		private TlzK tableInfo;
		private Cqsf hiddenGroups;
		private chOO hider;
		private IDataProvider previousParentProvider;

		internal TableGroupHandler(LqyC graph)
		{
			this.graph = graph;
			tableInfo = TlzK.qlzC(graph);
		}

		internal virtual void Prepare()
		{
			if (tableInfo == null)
			{
				return;
			}

			if (!klQi.LlQM(graph))
			{
				return;
			}

			if (previousParentProvider != null)
			{
				// Thrown when previousParentProvider is still set from an earlier Prepare.
				throw new InvalidOperationException("Called method twice");
			}

			hiddenGroups = new Cqsf();
			IDataProvider groupMapping = graph.ijb7(LlQv.QlQB);
			IDataProvider tables = graph.ijb7(TlzK.slza);
			klQi grouping = new klQi(graph);
			NqCc parents = uhOT.chOk();
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				ihHA table = (ihHA)tables.Get(node);
				bool hide = grouping.vYUD(node) && table != null && table.kYFS();
				if (hide)
				{
					hiddenGroups.Add(node);
					continue;
				}

				rAp6 parent = grouping.MYUt(node);
				ihHA parentTable = parent == null ? null : (ihHA)tables.Get(parent);
				// Skips hidden table groups upwards. A node whose parent is such a group, inside
				// group C, maps to C.
				while (parentTable != null && parentTable.kYFS())
				{
					parent = grouping.MYUt(parent);
					parentTable = parent == null ? null : (ihHA)tables.Get(parent);
				}

				object mappedParent;
				// A QlQB entry replaces the found parent.
				if (groupMapping != null && parent != null && groupMapping.Get(parent) != null)
				{
					mappedParent = groupMapping.Get(parent);
				}
				else
				{
					mappedParent = parent;
				}
				parents.Set(node, mappedParent);
			}
			grouping.TjeK();
			// Stored so that Restore can register it again, even when it is null.
			previousParentProvider = graph.ijb7(LlQv.ilQE);
			graph.ujeh(LlQv.ilQE, parents);

			hider = new chOO(graph);
			hider.xjbP(hiddenGroups);
		}

		internal virtual void Restore()
		{
			if (tableInfo == null)
			{
				return;
			}

			if (!klQi.LlQM(graph))
			{
				return;
			}

			hider.xY6i();
			IDataProvider tables = graph.ijb7(TlzK.slza);
			for (gqJh groups = hiddenGroups.iqsw(); groups.vj5N(); groups.fj57())
			{
				rAp6 group = groups.qjnJ;

				ihHA table = (ihHA) tables.Get(group);
				double minX = double.MaxValue;
				double minY = double.MaxValue;
				double maxX = double.MinValue;
				double maxY = double.MinValue;

				// The union of cell column and row ranges. Columns at x 0 with width 50 and at x
				// 50 with width 70 give width 120.
				for (IIterator cells = mqf8.b(table.MYFw); cells.HasNext(); )
				{
					ihHA.Cell cell = (ihHA.Cell) cells.Next();
					alzP column = cell.EhHR;
					minX = Math.Min(minX, column.IYFi());
					maxX = Math.Max(maxX, column.IYFi() + column.wYFT());
					zhHu row = cell.Row;
					minY = Math.Min(minY, row.IYFi());
					maxY = Math.Max(maxY, row.IYFi() + row.aYTj());
				}
				graph.Mjem(group, maxX - minX, maxY - minY);
				graph.Hje1(group, minX, minY);
			}

			for (gqJh groups = hiddenGroups.iqsw(); groups.vj5N(); groups.fj57())
			{
				for (fqJR edges = groups.qjnJ.QApv(); edges.vj5N(); edges.fj57())
				{
					// Re-routes every edge of each hidden group once the bounds are fitted.
					VlAI.KlVH(graph, edges.SjnK, true);
				}
			}
			graph.ujeh(LlQv.ilQE, previousParentProvider);
			// Cleared so that Prepare can run again.
			previousParentProvider = null;
		}
	}
}
