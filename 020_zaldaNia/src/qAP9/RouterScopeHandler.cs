/*
 * Makes a router run with Scope.RouteAffectedEdges for a while, then puts its previous setup back.
 * ReplaceSelection records the old scope and the provider registered under the key from
 * router.r(). For the all-edges or edges-at-nodes scopes it registers a substitute provider under
 * that key. Restore relies on this saved state, so it must follow ReplaceSelection.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router;

namespace qAP9
{
	internal class RouterScopeHandler
	{
		private LqyC graph;
		private YA7V router;
		private Scope originalScope;
		private IDataProvider originalSelection;
		private XqXT affectedEdges;
		public RouterScopeHandler(LqyC graph, YA7V router)
		{
			this.graph = graph;
			this.router = router;
		}

		internal virtual XqXT GetAffectedEdges()
		{
			return affectedEdges;
		}

		/// <summary>
		/// Fails early when the current scope needs a provider under router.r() or router.q() and
		/// graph.ijb7 finds none.
		/// </summary>
		public virtual void CheckScope()
		{
			if (router.ae() == Scope.RouteAffectedEdges)
			{
				object obj = router.r();
				if (graph.ijb7(obj) == null)
				{
					throw new InvalidOperationException("No DataProvider " + (obj != null ? obj.ToString() : null) + " registered with graph!");
				}
			}
			else if (router.ae() == Scope.RouteEdgesAtAffectedNodes)
			{
				object obj2 = router.q();
				if (graph.ijb7(obj2) == null)
				{
					throw new InvalidOperationException("No DataProvider " + (obj2 != null ? obj2.ToString() : null) + " registered with graph!");
				}
			}
		}

		public virtual void Prepare()
		{
			ReplaceSelection();
			object obj = router.r();
			IDataProvider selection = graph.ijb7(obj);
			if (selection != null)
			{
				// Copies each cursor element's flag once, so the registered map no longer follows
				// later changes to the replaced provider.
				affectedEdges = uhOT.ahOd();
				fqJR cursor = graph.Cjbp();
				while (cursor.vj5N())
				{
					affectedEdges.SetBool(cursor.SjnK, selection.GetBool(cursor.SjnK));
					cursor.fj57();
				}
				graph.ujeh(obj, affectedEdges);
			}
		}

		public virtual void ReplaceSelection()
		{
			originalScope = router.ae();
			router.a(Scope.RouteAffectedEdges);
			object obj = router.r();
			originalSelection = graph.ijb7(obj);
			IDataProvider nodeSelection = graph.ijb7(router.q());
			IDataProvider selection = null;
			if (originalScope == Scope.RouteAllEdges)
			{
				selection = new AcceptAllProvider();
			}
			else if (originalScope == Scope.RouteEdgesAtAffectedNodes)
			{
				selection = new EdgesAtNodesProvider(nodeSelection);
			}
			// For any other scope, including RouteAffectedEdges, the existing provider stays
			// registered.
			if (selection != null)
			{
				router.a(Scope.RouteAffectedEdges);
				graph.ujeh(obj, selection);
			}
		}

		public virtual void Restore()
		{
			// If the scope was already RouteAffectedEdges and Prepare found no provider to copy,
			// nothing was replaced and the graph is left as it is.
			if (affectedEdges != null || originalScope != Scope.RouteAffectedEdges)
			{
				object obj = router.r();
				if (originalSelection != null)
				{
					graph.ujeh(obj, originalSelection);
				}
				else
				{
					// No provider existed before, so the key is removed and does not keep pointing
					// at a substitute.
					graph.Ijbk(obj);
				}
				router.a(originalScope);
			}
			affectedEdges = null;
		}

		private sealed class AcceptAllProvider : DataProviderBase
		{
			public AcceptAllProvider()
			{
			}

			public override bool GetBool(object f)
			{
				return true;
			}
		}

		private sealed class EdgesAtNodesProvider : DataProviderBase
		{
			private readonly IDataProvider nodeSelection;

			public EdgesAtNodesProvider(IDataProvider nodeSelection)
			{
				this.nodeSelection = nodeSelection;
			}

			public override bool GetBool(object f)
			{
				Edge edge = (Edge)f;
				// With no node provider, every element is accepted; otherwise an edge passes when
				// its source or target is flagged.
				if (nodeSelection == null)
				{
					return true;
				}
				if (nodeSelection.GetBool(edge.Source))
				{
					return true;
				}
				return nodeSelection.GetBool(edge.Target);
			}
		}
	}
}
