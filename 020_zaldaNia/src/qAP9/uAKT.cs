/*
 * Base class for partition extensions. ijNa stores the configuration and partition that subclasses
 * read through XjNv and DjNf, ajeM releases both, and the cell hooks do nothing by default.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace qAP9
{
	public abstract class uAKT : BliK, nliJ
	{
		private QlNU configuration;

		private Plic partition;

		[SpecialName]
		protected virtual Plic DjNf()
		{
			return this.partition;
		}

		[SpecialName]
		protected virtual QlNU XjNv()
		{
			return this.configuration;
		}

		public virtual void ijNw(wlMu cell)
		{
		}

		public virtual void tjNZ(wlMu cell, System.Collections.Generic.IList<object> subCells)
		{
		}

		public virtual void YjND(wlMu cell)
		{
		}

		public virtual void sjN8(wlMu cell)
		{
		}

		public virtual void ijNa(QlNU configuration, Plic partition)
		{
			this.configuration = configuration;
			this.partition = partition;
		}

		/// <summary>
		/// After this call, XjNv and DjNf return null until ijNa runs again.
		/// </summary>
		public virtual void ajeM()
		{
			this.configuration = null;
			this.partition = null;
		}
	}
}
