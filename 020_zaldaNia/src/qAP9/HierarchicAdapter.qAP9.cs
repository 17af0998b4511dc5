/*
 * Runs a core layout on large graphs with routing restricted to a box around the affected nodes.
 * ApplyLayout gets the YA7V router from the fjMc chain and grows the affected nodes' bounding box.
 * It then sets aside edges and nodes outside that box through chOO.xjbP and adds four temporary
 * nodes along the box. Finally it runs the core layout and removes those nodes again.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Geometry;
using zaldaNia.Layout;
using zaldaNia.Layout.Router;

namespace qAP9
{

	internal class AffectedAreaRoutingStage : nAvr
	{
		private int graphSizeThreshold = 200;

		public AffectedAreaRoutingStage(jAYF coreLayout)
			: base(null)
		{
			fjMc = coreLayout;
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			YA7V router = this.GetEdgeRouter();
			if ( router == null )
			{
				throw new System.InvalidOperationException( "No OrthogonalEdgeRouter in coreLayouter" );
			}
			if ( !this.ShouldRestrictToAffectedArea( graph, router ) )
			{
				fjMc.ApplyLayout( graph );
				return;
			}

			Cqsf affectedNodes = new Cqsf();
			if ( router.ae() == Scope.RouteEdgesAtAffectedNodes )
			{
				IDataProvider nodeProvider = graph.ijb7( router.q() );
				if ( nodeProvider != null )
				{
					gqJh nodes = graph.Vjbm();
					while ( nodes.vj5N() )
					{
						// Each flagged node counts together with all of its HApe() neighbours.
						if ( nodeProvider.GetBool( nodes.qjnJ ) )
						{
							affectedNodes.Add( nodes.qjnJ );
							gqJh neighbors = nodes.qjnJ.HApe();
							while ( neighbors.vj5N() )
							{
								affectedNodes.Add( neighbors.qjnJ );
								neighbors.fj57();
							}
						}
						nodes.fj57();
					}
				}
			}
			else if ( router.ae() == Scope.RouteAffectedEdges )
			{
				IDataProvider edgeProvider = graph.ijb7( router.r() );
				if ( edgeProvider != null )
				{
					fqJR edges = graph.Cjbp();
					while ( edges.vj5N() )
					{
						if ( edgeProvider.GetBool( edges.SjnK ) )
						{
							affectedNodes.Add( edges.SjnK.Source );
							affectedNodes.Add( edges.SjnK.Target );
						}
						edges.fj57();
					}
				}
			}

			DqDb dqDb = VlAI.slVu( graph, affectedNodes.iqsw() );
			// The margin is five times router.ai() but never under 50, and it is added on every
			// side; for example, ai() of 4 gives 50 and ai() of 20 gives 100.
			double m = Math.Max(5 * router.ai(), 50);
			dqDb.Mjsp( dqDb.X - m, dqDb.Y - m, dqDb.Aj2A + 2 * m, dqDb.Vj2V + 2 * m );

			chOO s = new chOO( graph );
			ISet<object> set = new oqwb();
			fqJR edgeCursor = graph.Cjbp();
			while ( edgeCursor.vj5N() )
			{
				Edge edge = edgeCursor.SjnK;
				// Edges for which GlV5 fails are set aside. Both ends of every other edge go into
				// set, so a node outside the box that still anchors a kept edge stays.
				if ( !VlAI.GlV5( graph, edge, dqDb ) )
				{
					s.xjbP( edge );
				}
				else
				{
					set.Add( edge.Source );
					set.Add( edge.Target );
				}
				edgeCursor.fj57();
			}

			gqJh nodeCursor = graph.Vjbm();
			while ( nodeCursor.vj5N() )
			{
				zaldaNia.Algorithms.Node node = nodeCursor.qjnJ;
				eAYX nodeLayout = graph.OjLx( node );
				if ( !dqDb.vjxN( nodeLayout.X, nodeLayout.Y, nodeLayout.Aj2A, nodeLayout.Vj2V ) && !set.Contains( node ) )
				{
					s.xjbP( node );
				}
				nodeCursor.fj57();
			}

			rAp6 rAp7 = graph.tjbA();
			// The four added nodes get Mjem and Hje1 pairs that run 10 units outside each side of
			// the enlarged box. They are removed with ejbq right after the core layout and before
			// s.xY6i().
			graph.Mjem( rAp7, 10.0, 20.0 + dqDb.Vj2V );
			graph.Hje1( rAp7, dqDb.X - 10.0, dqDb.Y - 10.0 );
			rAp6 rAp8 = graph.tjbA();
			graph.Mjem( rAp8, 10.0, 20.0 + dqDb.Vj2V );
			graph.Hje1( rAp8, dqDb.X + dqDb.Aj2A, dqDb.Y - 10.0 );
			rAp6 rAp9 = graph.tjbA();
			graph.Mjem( rAp9, 20.0 + dqDb.Aj2A, 10.0 );
			graph.Hje1( rAp9, dqDb.X - 10.0, dqDb.Y - 10.0 );
			rAp6 rAp10 = graph.tjbA();
			graph.Mjem( rAp10, 20.0 + dqDb.Aj2A, 10.0 );
			graph.Hje1( rAp10, dqDb.X - 10.0, dqDb.Y + dqDb.Vj2V );
			fjMc.ApplyLayout( graph );
			graph.ejbq( rAp7 );
			graph.ejbq( rAp8 );
			graph.ejbq( rAp9 );
			graph.ejbq( rAp10 );
			s.xY6i();
		}

		public virtual int GraphSizeThreshold
		{
			get
			{
				return graphSizeThreshold;
			}
			set
			{
				graphSizeThreshold = value;
			}
		}

		internal virtual YA7V GetEdgeRouter()
		{
			object obj = fjMc;
			// Only objects that are mqZr are walked and tested, following each one's fjMc until a
			// YA7V is found.
			while (obj is mqZr)
			{
				if (obj is YA7V)
				{
					return (YA7V)obj;
				}
				obj = ((mqZr)obj).fjMc;
			}
			return null;
		}

		internal virtual bool ShouldRestrictToAffectedArea(LqyC graph, YA7V router)
		{
			if (router.ae() == Scope.RouteAllEdges)
			{
				return false;
			}
			// With the default threshold of 200, a graph whose qAm8() plus E is 199 gets a full
			// layout, while 200 is restricted.
			if (graph.qAm8() + graph.E < GraphSizeThreshold)
			{
				return false;
			}
			return true;
		}
	}
}
