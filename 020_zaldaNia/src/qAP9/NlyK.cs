namespace qAP9
{
	using zaldaNia.Algorithms;


	/// <summary>
	/// Represents a client associated with a number of cells that are to be 
	/// ordered. A client holds an insertion priority, a flag that tells whether
	/// it may form an alignment, a tightness value and its extents.
	/// </summary>
	public class NlyK : System.IComparable, aA0I.pA6A
	{
		internal virtual NlyK.ilyw[] SY9d()
		{
			return nodeData;
		}
		internal virtual void nY9x(NlyK.ilyw[] a)
		{
			this.nodeData = a;
		}

		private NlyK.ilyw[] nodeData;

		public virtual bool vY95()
		{
			return alignmentAllowed;
		}
		public virtual void OY9o(bool a)
		{
			alignmentAllowed = a;
		}

		[NotNull]
		public virtual object kY9W
		{
			get
			{
				return clientObject;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("Client object must not be null");
				}
				if (!(value is System.IComparable) && MjLr == null)
				{
					throw new System.ArgumentException("Client object must be Comparable if no comparer is set!");
				}
				else
				{
					clientObject = value;
				}
			}
		}


		/// <summary>
		/// Returns a value between 0 and 1.
		/// </summary>
		/// <returns> the tightness value </returns>
		/// <seealso cref="M:qAP9.NlyK.mY9r(System.Double)"/>
		public virtual double BY9C()
		{
			return tightness;
		}

		/// <summary>
		/// Sets the tightness of this client. The given value must lie between 0 and 1
		/// (inclusive), else an <c>ArgumentException</c> will be thrown.
		/// </summary>
		/// <param name="a"> a value between 0 and 1 (inclusive).  </param>
		public virtual void mY9r(double a)
		{
			if (a < 0.0 || a > 1.0)
			{
				throw new System.ArgumentException("Tightness value should lie within [0,1] interval: " + a);
			}
			tightness = a;
		}

		[CanBeNull]
		public virtual System.Collections.Generic.IComparer<object> MjLr
		{
			get
			{
				return comparator;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("The given comparator is null");
				}
				comparator = value;
			}
		}

		public virtual double IY9L()
		{
			return maxWidth;
		}

		/// <summary>
		/// Should be non-negative, else an <c>ArgumentException</c> will be thrown.
		/// </summary>
		public virtual void cY9n(double a)
		{
			if (a < 0.0)
			{
				throw new System.ArgumentException();
			}
			maxWidth = a;
		}

		public virtual double IY9a()
		{
			return leftExtent;
		}

		/// <summary>
		/// Should be non-negative, else an <c>ArgumentException</c> will be thrown.
		/// </summary>
		public virtual void eY9D(double a)
		{
			if (a < 0.0)
			{
				throw new System.ArgumentException();
			}
			leftExtent = a;
		}

		public virtual double RY9I()
		{
			return rightExtent;
		}

		/// <summary>
		/// Should be non-negative, else an <c>ArgumentException</c> will be thrown.
		/// </summary>
		public virtual void rY9f(double a)
		{
			if (a < 0.0)
			{
				throw new System.ArgumentException();
			}
			rightExtent = a;
		}

		internal virtual void LY9w(double a)
		{
			alignedPosition = a;
		}

		public virtual double rY9y()
		{
			return alignedPosition;
		}

		internal virtual void nY9S(double a)
		{
			alignedWidth = a;
		}

		public virtual double SY9Q()
		{
			return alignedWidth;
		}

		internal virtual void CY9z(int a)
		{
			priority = a;
		}

		internal virtual NlyK.ilyw iYUH(zhHu a)
		{
			if (a != null)
			{
				if (nodeData != null && a.jjg4() < nodeData.Length)
				{
					if (nodeData[a.jjg4()] != null)
					{
						return nodeData[a.jjg4()];
					}
				}
			}
			int val = wYUV();
			return new NlyK.ilyw(val, val);
		}

		/// <summary>
		/// Returns the insertion priority of this client. </summary>
		/// <returns> the priority.
		/// </returns>
		public virtual int wYUV()
		{
			return priority;
		}

		public virtual int CompareTo(object a)
		{
			NlyK other = (NlyK) a;
			System.Collections.Generic.IComparer<object> comp = MjLr;
			if (comp == null)
			{
				return ((System.IComparable) kY9W).CompareTo(other.kY9W);
			}
			else
			{
				return comp.Compare(kY9W, other.kY9W);
			}
		}

		/// <summary>
		/// Creates a client with the given Object. If it is <c>null</c> 
		/// an exception is thrown.
		/// </summary>
		/// <param name="clientObject"> the client object. </param>
		public NlyK([NotNull] System.IComparable clientObject)
		{
			if (clientObject == null)
			{
				throw new System.ArgumentException("Client object must not be null");
			}
			this.clientObject = clientObject;
			comparator = null;
		}

		/// <summary>
		/// Creates a client with the given <c>clientObject</c> and 
		/// <c>comparator</c>. The <c>comparator</c> might be <c>null</c> if
		/// the <c>clientObject</c> is <c>IComparable</c>-implementing, else an
		/// exception is thrown.
		/// </summary>
		public NlyK([NotNull] object clientObject, [CanBeNull] System.Collections.Generic.IComparer<object> comparator)
		{
			if (clientObject == null)
			{
				throw new System.ArgumentException("Client object must not be null");
			}
			else
			{
				if (comparator == null && !(clientObject is System.IComparable))
				{
					throw new System.ArgumentException("Client object must be comparable if no comparer is set.");
				}
			}
			this.clientObject = clientObject;
			this.comparator = comparator;
		}

		/// <summary>
		/// the associated object </summary>
		private object clientObject;
		/// <summary>
		/// the comparator used for ordering the client objects, may be null </summary>
		private System.Collections.Generic.IComparer<object> comparator;

		private double maxWidth;

		private double leftExtent;

		private double rightExtent;

		private double alignedWidth;

		private double alignedPosition;

		/// <summary>
		/// controls in-between positioning </summary>
		private double tightness;

		private int priority = -1;

		private bool alignmentAllowed = true;

		internal class ilyw
		{
			private readonly int first;
			private readonly int second;

			internal ilyw(int first, int second)
			{
				this.first = first;
				this.second = second;
			}

			public virtual int a()
			{
				return second;
			}

			public virtual int b()
			{
				return first;
			}
		}

	}

}
