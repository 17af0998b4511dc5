/*
 * Presents an edge path as one list of points: the source point, then each bend's location in
 * order, then the target point. It reads the bends list it was given on each access instead of
 * copying points, so changes to that list show up in Count, the indexer and enumeration.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
	internal class EdgePathPoints : IListEnumerable<IPoint>
	{
		private IListEnumerable<IBend> bends;

		private IPoint sourcePoint;

		private IPoint targetPoint;

		public EdgePathPoints(IListEnumerable<IBend> bends, IPoint sourcePoint, IPoint targetPoint)
		{
			this.bends = bends;
			this.sourcePoint = sourcePoint;
			this.targetPoint = targetPoint;
		}
		public IListEnumerable<IBend> Bends
		{get{return this.bends;}set{this.bends=value;}}

		public IPoint SourcePoint
		{get{return this.sourcePoint;}set{this.sourcePoint=value;}}

		public IPoint TargetPoint
		{get{return this.targetPoint;}set{this.targetPoint=value;}}

		/// <summary>
		/// The source and target points are always counted, so 3 bends give 5 points and no bends
		/// give 2.
		/// </summary>
		public int Count
		{get{return this.bends.Count+2;}}

		/// <summary>
		/// Index 0 returns the source point, 1 to bends.Count map to bends[i - 1], and any larger
		/// index returns the target point. With 2 bends, index 2 is bends[1] and index 3 is the
		/// target.
		/// </summary>
		public IPoint this[int i]
		{
			get
			{
				if (i == 0)
				{
					return this.sourcePoint;
				}
				if (i <= this.bends.Count)
				{
					return this.bends[i - 1].Location;
				}
				return this.targetPoint;
			}
		}
		public IEnumerator<IPoint> GetEnumerator()
		{
			return new EdgePathPoints.PathPointEnumerator(this);
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return new EdgePathPoints.PathPointEnumerator(this);
		}

		private class PathPointEnumerator : IEnumerator<IPoint>
		{
			private readonly EdgePathPoints points;

			private int index;

			public PathPointEnumerator(EdgePathPoints points)
			{
				this.points = points;
				// The enumerator starts before the first element, so the first MoveNext moves to
				// index 0, the source point.
				this.index = -1;
			}

			IPoint System.Collections.Generic.IEnumerator<IPoint>.Current
			{
				get
				{
					return this.points[this.index];
				}
			}
			public void Dispose()
			{
			}
			public bool MoveNext()
			{
				this.index++;
				// Count is read again on every step, so the walk follows the bend list as it is at
				// that moment.
				return this.index < this.points.Count;
			}
			public void Reset()
			{
				this.index = -1;
			}
			public object Current
			{
				get
				{
					return this.points[this.index];
				}
			}
		}
	}
}
