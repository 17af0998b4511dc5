/*
 * Orders edges by the side constraint from Jlly.zllz: side 4 ranks 1, side 8 ranks -1, and
 * anything else ranks 0, with differing ranks deciding first. Within a rank the edges' graph.ajbS
 * points are compared by X; on equal X, side 8 compares Y one way and side 4 the reverse. Two
 * unconstrained edges compare equal outright.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9;

public class glFl : IComparer<object>
{
	public virtual int Compare(object b, object c)
	{
		Edge edge = (Edge)b;
		Edge edge2 = (Edge)c;
		LqyC graph = (LqyC)edge.Graph;
		Jlly booleanKey = Jlly.zllz(graph, edge);
		Jlly booleanKey2 = Jlly.zllz(graph, edge2);
		if (booleanKey == null && booleanKey2 == null)
		{
			return 0;
		}
		int rank = GetSideRank(booleanKey);
		int rank2 = GetSideRank(booleanKey2);
		if (rank != rank2)
		{
			return aA0I.a(rank, rank2);
		}
		fhpl point = graph.ajbS(edge);
		fhpl point2 = graph.ajbS(edge2);
		if (rank == 0 || point.X != point2.X)
		{
			return aA0I.uA6H(point.X, point2.X);
		}
		if (rank == -1)
		{
			return aA0I.uA6H(point.Y, point2.Y);
		}
		return -aA0I.uA6H(point.Y, point2.Y);
	}

	private int GetSideRank(Jlly constraint)
	{
		if (constraint == null)
		{
			return 0;
		}
		if (!constraint.vjIS())
		{
			switch ((sbyte)constraint.BjIn())
			{
			case 4:
				return 1;
			case 8:
				return -1;
			default:
				return 0;
			}
		}
		return 0;
	}
}
