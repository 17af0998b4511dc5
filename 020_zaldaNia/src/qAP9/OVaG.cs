/*
 * Maps node and edge objects to the counterparts that rqyb.Ajah/PjaR return from the graph of the
 * algorithm stored in iVsl, then to that graph's or the gridding's entries. a() re-reads the
 * algorithm's graph on every lookup, and lookups give null while it is null. Null arguments throw
 * ArgumentNullException.
 */
using System;

using qAw7;
using qAx7;
using qAD2;
using qAF7;
using qABP;
using qABp;
using qAcN;

using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
	internal class OVaG : MVsV
	{
		public OVaG(SVDe algorithm)
		{
			iVsl = algorithm;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual rqyb a()
		{
			vV8G t = iVsl.ai();
			return t != null ? (rqyb)t.k5() : null;
		}

		public virtual rAp6 a(object node)
		{
			if(node != null)
			{
				rqyb t = a();
				return t != null ? t.Ajah(node) : null;
			}
			else
				throw new ArgumentNullException("node", "Node must not be null");
		}
		
		public virtual zaldaNia.Algorithms.Edge b(object edge)
		{
			if(edge != null)
			{
				rqyb t = a();
				return t != null ? t.PjaR(edge) : null;
			}
			else
				throw new ArgumentNullException("edge", "Edge must not be null");
		}
		
		/// <summary>
		/// Returns null when there is no counterpart, when the counterpart has no Graph, or when
		/// GjJE throws NullReferenceException.
		/// </summary>
		public virtual XV8d a(rAp6 node)
		{
			rAp6 renamed = a((object)node);
			if(renamed != null && renamed.Graph != null)
			{
				vV8G graph = iVsl.ai();
				try 
				{
					return graph.GjJE(renamed);
				}
				catch(NullReferenceException)
				{
					return null;
				}
			}
			return null;
		}
		
		public virtual pV8m a(zaldaNia.Algorithms.Edge edge)
		{
			zaldaNia.Algorithms.Edge renamed = b(edge);
			if(renamed != null && renamed.Graph != null)
			{
				vV8G graph = iVsl.ai();
				try 
				{
					return graph.fjJ2(renamed);
				}
				catch(NullReferenceException)
				{
					return null;
				}
			}
			return null;
		}
		
		public override iVD8.DV8P njX4(iVD8 gridding, object edge) 
		{
			// An edge that already belongs to the current graph is used as is; any other object is
			// mapped through b, which throws on null.
			zaldaNia.Algorithms.Edge rrtEdge = (edge is zaldaNia.Algorithms.Edge && ((zaldaNia.Algorithms.Edge)edge).Graph == a()) ? ((zaldaNia.Algorithms.Edge)edge) : b(edge);
			return gridding.b(rrtEdge);
		}

		public override iVD8.DV8p LjXQ(iVD8 gridding, object node)
		{
			// A missing counterpart yields null here instead of being passed to gridding.b.
			rAp6 rrtNode = (node is rAp6 && ((rAp6)node).Graph == a()) ? ((rAp6)node) : a(node);
			return rrtNode != null ? gridding.b(rrtNode) : null;
		}
	}
}
