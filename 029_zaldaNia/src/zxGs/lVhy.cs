/*
 * Hands out GVuB<INode, T> objects, one property per interface type. Each is built from the same
 * cxTC decorator plus a pair of boolean flags fixed for that type. Every property access builds a
 * new GVuB; nothing is cached. YVhZ builds one for any class type with caller-chosen flags, and
 * Remove passes a lookup to the decorator under typeof(INode).
 */
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;

namespace zxGs
{
	public sealed class lVhy
	{
		[CanBeNull]
		private readonly cxTC decorator;
		/// <summary>
		/// The decorator may be null. It is stored as given and passed on to every GVuB, and Remove
		/// then does nothing.
		/// </summary>
		public lVhy([CanBeNull] cxTC decorator)
		{
			this.decorator = decorator;
		}

		[Fxfb]
		public GVuB<INode, axnz> lVhr
		{
			get
			{
				// Flags false, true. The properties differ only in the interface type and in this
				// pair.
				return new GVuB<INode, axnz>(this.decorator, false, true);
			}
		}

		[Fxfb]
		public GVuB<INode, yxs2> vVh5
		{
			get
			{
				return new GVuB<INode, yxs2>(this.decorator, false, true);
			}
		}

		[Fxfb]
		public GVuB<INode, tVZu> sVh9
		{
			get
			{
				return new GVuB<INode, tVZu>(this.decorator, true, false);
			}
		}

		[Fxfb]
		public GVuB<INode, MxnN> jVhC
		{
			get
			{
				return new GVuB<INode, MxnN>(this.decorator, false, true);
			}
		}

		[Fxfb]
		public GVuB<INode, LxsH> XVhO
		{
			get
			{
				return new GVuB<INode, LxsH>(this.decorator, false, true);
			}
		}

		[Fxfb]
		public GVuB<INode, oVuO> cVhU
		{
			get
			{
				return new GVuB<INode, oVuO>(this.decorator, true, false);
			}
		}

		[Fxfb]
		public GVuB<INode, P3Gr> gVhI
		{
			get
			{
				return new GVuB<INode, P3Gr>(this.decorator, true, true);
			}
		}

		[Fxfb]
		public GVuB<INode, Jxml> TVh6
		{
			get
			{
				return new GVuB<INode, Jxml>(this.decorator, true, false);
			}
		}

		[Fxfb]
		public GVuB<INode, qxDu> vVh2
		{
			get
			{
				return new GVuB<INode, qxDu>(this.decorator, true, false);
			}
		}

		[Fxfb]
		public GVuB<INode, Rx4v> bVhJ
		{
			get
			{
				return new GVuB<INode, Rx4v>(this.decorator, true, false);
			}
		}

		[Fxfb]
		public GVuB<INode, xxnf> WVhk
		{
			get
			{
				return new GVuB<INode, xxnf>(this.decorator, true, false);
			}
		}

		[Fxfb]
		public GVuB<INode, Fx5n> kVhT
		{
			get
			{
				return new GVuB<INode, Fx5n>(this.decorator, false, true);
			}
		}

		[Fxfb]
		public GVuB<INode, mVsC> rVhX
		{
			get
			{
				return new GVuB<INode, mVsC>(this.decorator, true, false);
			}
		}

		[Fxfb]
		public GVuB<INode, ixDF> OVhm
		{
			get
			{
				return new GVuB<INode, ixDF>(this.decorator, false, true);
			}
		}

		[Fxfb]
		public GVuB<INode, DxDI> sVhn
		{
			get
			{
				return new GVuB<INode, DxDI>(this.decorator, false, true);
			}
		}

		[Fxfb]
		public GVuB<INode, DxD7> tVhh
		{
			get
			{
				return new GVuB<INode, DxD7>(this.decorator, true, true);
			}
		}

		[Fxfb]
		public GVuB<INode, QxAM> bVht
		{
			get
			{
				return new GVuB<INode, QxAM>(this.decorator, true, false);
			}
		}

		[Fxfb]
		public GVuB<INode, YxAj> KVhz
		{
			get
			{
				return new GVuB<INode, YxAj>(this.decorator, true, false);
			}
		}

		[Fxfb]
		public GVuB<INode, IxAe> hVYP
		{
			get
			{
				return new GVuB<INode, IxAe>(this.decorator, true, false);
			}
		}

		[Fxfb]
		public GVuB<INode, Rxmr> uVYc
		{
			get
			{
				return new GVuB<INode, Rxmr>(this.decorator, true, false);
			}
		}

		[Fxfb]
		public GVuB<INode, xVuq> NVYx
		{
			get
			{
				return new GVuB<INode, xVuq>(this.decorator, true, true);
			}
		}

		/// <summary>
		/// The defaults true, false match the pair that most properties here use.
		/// </summary>
		[Fxfb]
		public GVuB<INode, TInterface> YVhZ<TInterface>(bool firstFlag = true, bool secondFlag = false) where TInterface : class
		{
			return new GVuB<INode, TInterface>(this.decorator, firstFlag, secondFlag);
		}

		public void Remove([Fxfb] SxTo lookup)
		{
			this.decorator?.C0yO(typeof(INode), lookup);
		}
	}
}
