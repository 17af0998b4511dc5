/*
 * Holds edge bundling settings: a strength and a quality, each in [0,1] and defaulting to 0.95 and
 * 0.5, plus a default Lq4h descriptor. Yq4Y is a data provider key typed to Lq4h.
 */
using qAP9;
namespace qAP9 {
	public class iq4j {
		private Lq4h defaultDescriptor;
		private double bundlingStrength = 0.95;
		private double bundlingQuality = 0.5;
		public iq4j() {
			defaultDescriptor = new Lq4h();
		}
		/// <summary>
		/// Both values go through the setters, so out-of-range arguments throw ArgumentException.
		/// </summary>
		public iq4j(double strength, double quality) {
			defaultDescriptor = new Lq4h();
			QjD9(strength);
			YjD1(quality);
		}
		public virtual double XjDO() {
			return bundlingQuality;
		}
		public virtual void YjD1(double value) {
			if (value < 0d || value > 1d) {
				throw new System.ArgumentException("Bundling quality must be within [0,1].");
			}
			bundlingQuality = value;
		}
		public virtual double zjDp() {
			return bundlingStrength;
		}
		public virtual void QjD9(double value) {
			if (value < 0d || value > 1d) {
				throw new System.ArgumentException("Invalid bundling strength.\n Value needs to be within [0,1].");
			}
			bundlingStrength = value;
		}
		[NotNull]
		public virtual Lq4h XjDU {
			get {
				return defaultDescriptor;
			}
			set {
				// Null is rejected, so XjDU never returns null.
				if (value == null) {
					throw new System.ArgumentException("Default descriptor may not be null");
				}
				defaultDescriptor = value;
			}
		}
		/// <summary>
		/// Identifies the EdgeBundleDescriptorDpKey data provider key.
		/// </summary>
		[NotNull]
		public static readonly phhg<Lq4h> Yq4Y = new phhg<Lq4h>(typeof(iq4j), "EdgeBundling", "EdgeBundleDescriptorDpKey");
	}
}
