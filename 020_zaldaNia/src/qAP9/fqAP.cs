/*
 * Holds keyed value maps and two distance orderings used with them. Each map class stores values
 * in a Vqa3 and answers DataProviderBase.Get from it; one is keyed by AA4F and the other by aAgi.
 * SegmentDistanceComparer orders aAgi values by their offset from a reference point.
 * EdgeSegmentDistanceComparer applies the same ordering to edges, after mapping each edge to an
 * aAgi through a provider.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class ElementDataMap : DataProviderBase
	{
		private Vqa3 values;

		public ElementDataMap()
		{
			values = new Vqa3();
		}

		public override object Get(object b)
		{
			return values.b(b);
		}

		public virtual void Set(AA4F key, object value)
		{
			values.a((object) key, value);
		}
	}
	internal class SegmentDataMap : DataProviderBase
	{
		private Vqa3 values;

		public SegmentDataMap()
		{
			values = new Vqa3();
		}

		public override object Get(object b)
		{
			return values.b(b);
		}

		public virtual void Set(aAgi key, object value)
		{
			values.a((object) key, value);
		}
	}
	internal class SegmentDistanceComparer : IComparer<object>
	{
		private fhpl referencePoint;

		public SegmentDistanceComparer(fhpl referencePoint)
		{
			this.referencePoint = referencePoint;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetReferencePoint(fhpl point)
		{
			referencePoint = point;
		}

		public virtual int Compare(object x, object y)
		{
			aAgi first = (aAgi) x;
			aAgi second = (aAgi) y;
			// A null sorts before any non-null value, and two nulls compare equal.
			if (first == null)
			{
				return second == null ? 0 : -1;
			}
			if (second == null)
			{
				return 1;
			}
			double firstDistance;
			double secondDistance;
			// The coordinate used depends on y(): when it is false, t() is measured against LhpO,
			// and when it is true, s() is measured against rhp3. For example, t()=5 with LhpO=2
			// gives 3, and s()=10 with rhp3=9 gives 1. Compare then returns 1, so the second value
			// sorts first.
			if (!first.y())
			{
				firstDistance = Math.Abs(first.t() - referencePoint.LhpO);
			}
			else
			{
				firstDistance = Math.Abs(first.s() - referencePoint.rhp3);
			}
			if (!second.y())
			{
				secondDistance = Math.Abs(second.t() - referencePoint.LhpO);
			}
			else
			{
				secondDistance = Math.Abs(second.s() - referencePoint.rhp3);
			}
			if (firstDistance < secondDistance)
			{
				return -1;
			}
			if (firstDistance > secondDistance)
			{
				return 1;
			}
			// Equal distances return 0 and leave the relative order to the sort in use.
			return 0;
		}
	}
	internal class EdgeSegmentDistanceComparer : IComparer<object>
	{
		private fhpl referencePoint;

		/// <summary>
		/// Must be set with SetNode before Compare is called, because each edge is resolved with
		/// jAye(node).
		/// </summary>
		private rAp6 node;

		private IDataProvider segmentProvider;

		public EdgeSegmentDistanceComparer(fhpl referencePoint, IDataProvider segmentProvider)
		{
			this.referencePoint = referencePoint;
			this.segmentProvider = segmentProvider;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetReferencePoint(fhpl point)
		{
			referencePoint = point;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetNode(rAp6 value)
		{
			node = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetSegmentProvider(IDataProvider provider)
		{
			segmentProvider = provider;
		}

		public virtual int Compare(object x, object y)
		{
			Edge edge = (Edge) x;
			Edge edge2 = (Edge) y;
			// segmentProvider must be non-null here. If the lookup for an edge gives null, that
			// edge is treated like a null value and sorts first.
			aAgi first = (aAgi) segmentProvider.Get(edge.jAye(node));
			aAgi second = (aAgi) segmentProvider.Get(edge2.jAye(node));
			if (first == null)
			{
				return second == null ? 0 : -1;
			}
			if (second == null)
			{
				return 1;
			}
			double firstDistance;
			double secondDistance;
			// Uses the same axis choice and distance rule as SegmentDistanceComparer.
			if (!first.y())
			{
				firstDistance = Math.Abs(first.t() - referencePoint.LhpO);
			}
			else
			{
				firstDistance = Math.Abs(first.s() - referencePoint.rhp3);
			}
			if (!second.y())
			{
				secondDistance = Math.Abs(second.t() - referencePoint.LhpO);
			}
			else
			{
				secondDistance = Math.Abs(second.s() - referencePoint.rhp3);
			}
			if (firstDistance < secondDistance)
			{
				return -1;
			}
			if (firstDistance > secondDistance)
			{
				return 1;
			}
			return 0;
		}
	}
}
