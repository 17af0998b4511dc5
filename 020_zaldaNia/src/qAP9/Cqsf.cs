/*
 * Typed list of rAp6 items layered on qqOh. The constructors fill it from an array, a single item,
 * another list's cursor or a streaming iterator. The accessors cast the base class's untyped first
 * item, last item, removed item and array copy to rAp6. Enumeration wraps b() in JqIB.hqIi, and
 * iqsw hands out a phjR cursor bound to this list.
 */
using System.Collections;
using System.Collections.Generic;

namespace qAP9
{
	public class Cqsf : qqOh, IEnumerable<rAp6>
	{
		/// <inheritdoc/>
		public Cqsf()
		{
		}

		/// <inheritdoc/>
		public Cqsf([NotNull] gqJh c) : base((WVYw)c)
		{
		}

		/// <inheritdoc/>
		public Cqsf([NotNull] gqJh nc, [NotNull] IDataProvider predicate) : base((WVYw)nc, predicate)
		{
		}

		/// <summary>
		/// For internal use only (instantiation in streaming)
		/// </summary>
		internal Cqsf([NotNull] IIterator A_0) : base(A_0)
		{
		}

		/// <inheritdoc/>
		public Cqsf([NotNull] rAp6[] a)
		{
			for (int i = 0; i < a.Length; i++)
			{
				XqOG(a[i]);
			}
		}

		/// <inheritdoc/>
		public Cqsf([NotNull] rAp6 v)
		{
			XqOG(v);
		}

		/// <inheritdoc/>
		public Cqsf([NotNull] Cqsf list) : this(list.iqsw())
		{
		}

		[NotNull]
		public gqJh iqsw()
		{
			return new phjR(this);
		}

		[CanBeNull]
		public rAp6 CqsZ()
		{
			return (rAp6)HqOL;
		}

		[CanBeNull]
		public rAp6 mqsy()
		{
			return (rAp6)AqOs;
		}

		[CanBeNull]
		public rAp6 GqsS()
		{
			return (rAp6)WqO9();
		}

		[NotNull]
		public rAp6[] Mqs4()
		{
			return (rAp6[])fqOd(new rAp6[Count]);
		}

		public IEnumerator<rAp6> GetEnumerator()
		{
			return new JqIB.hqIi<rAp6>(b());
		}

		internal sealed class phjR : qqOh.ehhZ, gqJh, WVYw
		{
			private readonly Cqsf list;

			[System.Runtime.CompilerServices.SpecialName]
			public rAp6 ejn5()
			{
				return (rAp6)Mj5x();
			}

			/// <summary>
			/// Steps forward with fj57, and calls nj5c when the cursor is no longer valid
			/// afterwards; RjnX mirrors this with pj5k and wj5d.
			/// </summary>
			public void qjnW()
			{
				fj57();
				if (!vj5N()) nj5c();
			}

			public void RjnX()
			{
				pj5k();
				if (!vj5N()) wj5d();
			}

			internal phjR(Cqsf d) : base(d)
			{
				list = d;
			}
		}
	}
}
