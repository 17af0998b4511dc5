/*
 * For each layer index below layers.Size(), wraps the layer's fj5h cursor in a qqOh that is given
 * the sYO7 comparer, then hands it to that layer's Nj5A.
 */
namespace qAP9 {
	public class zlDS : XAQZ {
		private System.Collections.Generic.IComparer<object> comparer; 

		public zlDS([CanBeNull] 
		            System.Collections.Generic.IComparer<object> nodeComparer = null) {
			sYO7 = nodeComparer;
		}

		[CanBeNull]
		public virtual System.Collections.Generic.IComparer<object> sYO7 {
			get {
				return comparer;
			}
			set {
				comparer = value;
			}
		}

		public virtual void bjxW(LqyC graph, TVhJ layers, pVhg ldp, Iqqv data) {
			int i = 0;
			while (i < layers.Size()) {
				qqOh yEnum = new qqOh(layers.Hjgy(i).fj5h.Cursor());
				// The constructor's default of null is passed on as is.
				yEnum.iqOg(comparer);
				layers.Hjgy(i).Nj5A(yEnum);
				i++;
			}
		}
	}
}
