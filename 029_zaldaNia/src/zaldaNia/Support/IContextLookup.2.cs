/*
 * Lookup by requested type, either alone or for a given item; results may be null, and the chained
 * variant accepts a non-null next lookup.
 */
namespace zaldaNia.Support{using zaldaNia.Support.Annotations;public interface ILookupProvider{[CanBeNull]
object Lookup([NotNull]System.Type type);}

public interface IItemLookup{[CanBeNull]
object Lookup(object item,[NotNull]System.Type type);}public interface IChainedItemLookup:IItemLookup{void SetNext([NotNull]IItemLookup next);}}
