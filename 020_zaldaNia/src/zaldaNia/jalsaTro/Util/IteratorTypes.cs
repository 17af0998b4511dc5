/*
 * Declares an iterator with HasNext, Next and Remove, a list iterator that adds backward movement,
 * indices, Add and Set, and a key-value map entry.
 */
namespace zaldaNia.jalsaTro.Util {
		public interface IListIterator : IIterator {
				
				void Add(object o);
				
				bool HasPrevious { get; }
				
				int NextIndex();
				
				object Previous();
				
				int PreviousIndex();
				
				void Set(object o);
		}
		
		public interface IIterator {
				
				bool HasNext { get; }
				
				object Next();
				
				void Remove();
		}
		
		public interface IMapEntry {
				
				object Key { get; }
				
				object Value { get; }
				
				object SetValue(object value);
		}
}
