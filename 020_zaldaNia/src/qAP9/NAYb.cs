using List = qAP9.Lqf3;

namespace qAP9
{

	/// <summary>
	/// Simple implementation of <see cref="RAY7"/>.
	/// </summary>
	internal class NAYb : RAY7
	{

		///<summary>
		///List storage of the bend points
		///</summary>
		private List bendStore;

		///<summary>
		///Start point of the edge
		///</summary>
		private fhpl sourceOffset;

		///<summary>
		///End point of the edge
		///</summary>
		private fhpl targetOffset;

		/// <summary>
		/// Initializes a new instance of the <see cref="NAYb"/> class
		/// with an empty bend list.
		/// </summary>
		public NAYb()
		{
			sourceOffset = fhpl.qhp1;
			targetOffset = fhpl.qhp1;
			bendStore = new List(5);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NAYb"/> class
		/// as a copy of the specified instance.
		/// </summary>
		/// <param name="source">The instance to copy.</param>
		public NAYb([qAP9.NotNull] RAY7 source) : this()
		{
			for (int i = 0; i < source.Jjep(); ++i)
			{
				bendStore.Add(source.kje9(i));
			}
			sourceOffset = source.SourcePoint;
			targetOffset = source.TargetPoint;
		}

		/// <summary />
		public virtual int Jjep()
		{
			return bendStore.get_Count();
		}

		/// <summary>
		/// Returns the point at the specified <code>index</code>.
		/// </summary>
		/// <param name="index">The index of the point to retrieve.</param>
		/// <returns></returns>
		public virtual fhpl kje9(int index)
		{
			return (fhpl) bendStore.get_Item(index);
		}

		/// <summary>
		/// Sets a new value for the point at the specified <code>index</code>.
		/// </summary>
		/// <param name="index">The index of the point to set.</param>
		/// <param name="x">The new x-coordinate.</param>
		/// <param name="y">The new y-coordinate.</param>
		public virtual void YjeU(int index, double x, double y)
		{
			bendStore.set_Item(index, new fhpl(x, y));
		}

		/// <summary>
		/// Adds a new point with the <code>x</code> and <code>y</code> coordinate to
		/// the list of points.
		/// </summary>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="y">The y-coordinate.</param>
		public virtual void ojeF(double x, double y)
		{
			bendStore.Add(new fhpl(x, y));
		}

		/// <summary>
		/// Removes all points stored.
		/// </summary>
		public virtual void tjeT()
		{
			bendStore.Clear();
		}

		/// <summary>
		/// Returns the offset of the start point for the associated edge.
		/// </summary>
		/// <returns></returns>
		public virtual fhpl SourcePoint
		{
			get
			{
				return sourceOffset;
			}
			set
			{
				sourceOffset = value;
			}
		}

		/// <summary>
		/// Returns the offset of the end point for the associated edge.
		/// </summary>
		/// <returns></returns>
		public virtual fhpl TargetPoint
		{
			get
			{
				return targetOffset;
			}
			set
			{
				targetOffset = value;
			}
		}
	}
}
