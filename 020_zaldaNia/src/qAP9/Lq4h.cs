/*
 * Holds three independent boolean options, each read and written through a getter and setter pair.
 * A new instance has only the second option set, and the copy constructor duplicates another
 * instance through its getters.
 */
using qAP9;
namespace qAP9 {
	public class Lq4h {
		private bool firstOption;
		private bool secondOption;
		private bool thirdOption;
		public Lq4h() {
			firstOption = false;
			secondOption = true;
			thirdOption = false;
		}
		public Lq4h([NotNull] Lq4h descriptor) {
			firstOption = descriptor.xjDG();
			secondOption = descriptor.GjDl();
			thirdOption = descriptor.YjDY();
		}
		public virtual bool GjDl() {
			return secondOption;
		}
		public virtual void vjDh(bool value) {
			secondOption = value;
		}
		public virtual bool xjDG() {
			return firstOption;
		}
		public virtual void UjDP(bool value) {
			firstOption = value;
		}
		public virtual bool YjDY() {
			return thirdOption;
		}
		public virtual void njDu(bool value) {
			thirdOption = value;
		}
	}
}
