namespace qAP9 {
	internal class EventDataMap : tA3v {
		private Bqwq data;

		public EventDataMap() {
			data = new Bqwq();
		}

		public override object sjEN(object key) {
			return data[key];
		}

		public virtual void Set(SweepEvent key, object value) {
			data[key] = value;
		}
	}
}
