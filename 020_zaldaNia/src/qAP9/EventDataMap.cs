/*
 * Wraps a Bqwq table so values stored under SweepEvent keys can be read back by key.
 */
namespace qAP9 {
	internal class EventDataMap : DataProviderBase {
		private Bqwq data;

		public EventDataMap() {
			data = new Bqwq();
		}

		public override object Get(object key) {
			return data[key];
		}

		public virtual void Set(SweepEvent key, object value) {
			data[key] = value;
		}
	}
}
