/*
 * Static factory methods that each construct a new ObjectList, ObjectSet or BagCollection, either
 * empty or from a given collection, and return it typed only as ICollection.
 */
using System.Collections;
namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// A set of useful Collection factory methods.
	/// </summary>
	public sealed class CollectionFactory
	{
		/// <summary>
		/// The private constructor blocks instances, so the class is reached only through its
		/// static methods.
		/// </summary>
		private CollectionFactory() {}

		public static ICollection CreateList() 
		{
			return new ObjectList();
		}

		public static ICollection CreateList(ICollection c) 
		{
			return new ObjectList(c);
		}

		public static ICollection CreateSet() 
		{
			return new ObjectSet();
		}

		public static ICollection CreateSet(ICollection c) 
		{
			return new ObjectSet(c);
		}

		public static ICollection CreateBag() 
		{
			return new BagCollection();
		}

		public static ICollection CreateBag(ICollection c) 
		{
			return new BagCollection(c);
		}
	}
}
