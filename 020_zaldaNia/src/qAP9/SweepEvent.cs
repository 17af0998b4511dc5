/*
 * Records one event as a position, a from–to range, an sbyte type and a long id, with an object
 * data slot and two qqOh lists, FirstSide and SecondSide. Other events or aAgi items are appended
 * to one list or the other by a bool side selector. Equality and hashing use the id alone.
 */
namespace qAP9 {
	internal class SweepEvent {
		private double position;
		private double from;
		private double to;
		private sbyte type;
		private long id;
		private object data;
		public qqOh FirstSide;
		public qqOh SecondSide;

		public SweepEvent(double position, double from, double to, sbyte type, long id) {
			this.position = position;
			this.from = from;
			this.to = to;
			this.type = type;
			this.id = id;
			FirstSide = new qqOh();
			SecondSide = new qqOh();
		}

		public override bool Equals(object other) {
			// Events sharing an id are equal even if position, range, type or data differ; null or
			// any other type gives false.
			return other is SweepEvent && ((SweepEvent)other).id == id;
		}

		public override int GetHashCode() {
			// Folds the high 32 bits of id into the low ones; e.g. id 0x1_0000_0002 becomes
			// 0x1_0000_0003, and the int cast keeps 3.
			return (int)(id ^ (long)((ulong)id >> 32));
		}

		public virtual void AddEvent(bool firstSide, SweepEvent other) {
			if (firstSide) {
				FirstSide.Add(other);
			} else {
				SecondSide.Add(other);
			}
		}

		public virtual void AddItem(bool firstSide, aAgi item) {
			if (firstSide) {
				FirstSide.Add(item);
			} else {
				SecondSide.Add(item);
			}
		}

		private void AddUnique(qqOh list, aAgi item) {
			// When kqOp() holds, the item is added without scanning.
			if (list.kqOp()) {
				list.Add(item);
				return;
			}
			sbyte count = 0;
			WVYw cursor = list.Cursor();
			while (cursor.vj5N()) {
				// Stops at the first entry equal to item under ==; otherwise fj57 is called and
				// the loop repeats while vj5N() holds.
				if ((aAgi)cursor.sj55 == item) {
					count++;
					break;
				} else {
					cursor.fj57();
					continue;
				}
			}
			if (count == 0) {
				list.Add(item);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual object GetData() {
			return data;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetData(object value) {
			data = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double GetPosition() {
			return position;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double GetFrom() {
			return from;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double GetTo() {
			return to;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual sbyte GetEventType() {
			return type;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual long GetId() {
			return id;
		}

		public override string ToString() {
			// Only type 8 prints OPEN; every other type value prints CLOSE.
			return (type == 8 ? "OPEN;" : "CLOSE;") + position.ToString() + ";[" + from.ToString() + ".." + to.ToString() + "];#" + id.ToString();
		}
	}
}
