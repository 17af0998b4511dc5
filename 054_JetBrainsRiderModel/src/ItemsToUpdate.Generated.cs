/*
 * Wraps a list of integer item ids with sequence-based equality, hashing, printing and
 * serialization. The list travels through ReadIntList and WriteIntList, which are built from
 * single-int serializers. Read and Write simply delegate to them.
 */
namespace JetBrains.Rider.Model {
	public class ItemsToUpdate : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<ItemsToUpdate>
	{
		//primary constructor
		[JetBrains.Annotations.NotNullAttribute()]
		public System.Collections.Generic.List<int> ItemIds{get; private set;}
		public ItemsToUpdate([JetBrains.Annotations.NotNullAttribute] System.Collections.Generic.List<int> itemIds)
		{
			if (itemIds == null) throw new System.ArgumentNullException("itemIds");
			// The caller's list is kept by reference and is not copied. Later changes to that list
			// show up in this instance, in Equals and in GetHashCode.
			ItemIds = itemIds;
		}
		
		
		//equals trait
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((ItemsToUpdate) obj);
		}
		public bool Equals(ItemsToUpdate other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			// SequenceEqual compares element by element, so order and duplicates matter: [1, 2]
			// differs from [2, 1], and [1, 1] differs from [1]. Two empty lists are equal.
			return System.Linq.Enumerable.SequenceEqual(ItemIds, other.ItemIds);
		}
		
		//hash code trait
		public override int GetHashCode()
		{
			unchecked {
				int hash = 0;
				hash = hash * 31 + JetBrains.Util.CollectionUtil.GetHashCode<int>(ItemIds);
				return hash;
			}
		}
		//pretty print
		public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("ItemsToUpdate (");
			using (printer.IndentCookie()) {
				printer.Print("itemIds = "); ItemIds.PrintEx(printer); printer.Println();
			}
			printer.Print(")");
		}
		
		//toString
		public override string ToString()
		{
			var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
		
		
		//static methods
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<int>> ReadIntList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<int>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt);
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<ItemsToUpdate> Read = (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeReader reader) =>
		{
			var itemIds = ReadIntList(ctx, reader);
			return new ItemsToUpdate(itemIds);
		};
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<int>> WriteIntList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<int>(JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt);
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<ItemsToUpdate> Write = (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeWriter writer, ItemsToUpdate value) =>
		{
			WriteIntList(ctx, writer, value.ItemIds);
		};
	}
}
