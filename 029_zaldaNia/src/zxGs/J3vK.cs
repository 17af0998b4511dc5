using System;
using System.Linq.Expressions;
using System.Reflection;

namespace zxGs
{

  /// <summary>
  /// Contains helper methods for invoking data providers and for pairing data items with their IDs.
  /// </summary>
  internal static class J3vK
  {
    /// <summary>
    /// Open generic definition of the data provider delegate, compared against a provider's own
    /// definition so any type arguments match.
    /// </summary>
    private static readonly Type B3vd = typeof( N3vZ<object, object> ).GetGenericTypeDefinition( );
    private static readonly Type p3vL = typeof(V3vy<object>).GetGenericTypeDefinition();

    /// <summary>
    /// Invokes the specified provider with the given data item if the provider is a generic data or ID provider
    /// whose argument type accepts the data item; otherwise returns null.
    /// </summary>
    /// <typeparam name="TData">
    /// The type of the data item.
    /// </typeparam>
    /// <param name="provider">
    /// The provider to invoke.
    /// </param>
    /// <param name="dataItem">
    /// The data item.
    /// </param>
    /// <returns>
    /// The return value of the invocation or null.
    /// </returns>
    [CanBeNull]
    internal static object z3vj<TData>([CanBeNull] object provider, [Fxfb] TData dataItem)
    {
      // Non-generic providers cannot be either provider kind, so they are rejected before asking
      // for a generic type definition, which would throw.
      if (provider == null || !provider.GetType().IsGenericType)
      {
        return null;
      }
      bool isDataProvider = B3vd.IsAssignableFrom(provider.GetType().GetGenericTypeDefinition());
      bool isIdProvider = p3vL.IsAssignableFrom(provider.GetType().GetGenericTypeDefinition());
      if (!(isDataProvider | isIdProvider))
      {
        return null;
      }
      // The first generic argument is the parameter type; checking it first avoids a reflection
      // call that would throw on an incompatible item.
      if (!provider.GetType().GetGenericArguments()[0].IsInstanceOfType(dataItem))
      {
        return null;
      }
      // Late-bound call through the delegate's Invoke method, since the type arguments are only
      // known at run time.
      return provider.GetType().GetMethod("Invoke").Invoke(provider, new object[] { dataItem });
    }

    /// <summary>
    /// Either invokes the specified data provider with the given data item and returns its result or the default
    /// value if the data provider is null.
    /// </summary>
    /// <typeparam name="TData">
    /// The type of the data items.
    /// </typeparam>
    /// <typeparam name="TResult">
    /// The type of the result.
    /// </typeparam>
    /// <param name="dataProvider">
    /// The data provider.
    /// </param>
    /// <param name="dataItem">
    /// The data item.
    /// </param>
    /// <returns>
    /// The return value of the invocation of the data provider.
    /// </returns>
    internal static TResult j3v8<TData, TResult>(
      [CanBeNull] N3vZ<TData, TResult> dataProvider,
      [Fxfb] TData dataItem)
    {
      // A null provider yields default, so a missing ID provider gives null for reference types
      // and zero for value types.
      return dataProvider == null ? default( TResult ) : dataProvider( dataItem );
    }

    /// <summary>
    /// Returns an <see cref="T:System.Collections.Generic.IEnumerable`1"/> containing key-value pairs for the
    /// specified data, including the ID for each data item based on either the provided ID provider or
    /// the data item itself.
    /// </summary>
    /// <typeparam name="TData">
    /// The type of the data items
    /// </typeparam>
    /// <param name="source">
    /// The items to be combined with IDs.
    /// </param>
    /// <param name="idProvider">
    /// The ID provider - if null, the data item is used as an ID.
    /// </param>
    /// <returns>
    /// The key-value pairs from the item and the respective ID.
    /// </returns>
    internal static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, TData>>
      A3va<TData>([CanBeNull] System.Collections.Generic.IEnumerable<TData> source, [CanBeNull] V3vy<TData> idProvider)
    {
      return source == null
        ? xxDX<System.Collections.Generic.KeyValuePair<object, TData>>.YxDD
        : System.Linq.Enumerable.Select(source, data =>
        {
          // Without an ID provider the item is its own ID, so equal items share one ID and are
          // treated as the same element.
          object id = (idProvider == null ? data : idProvider(data)); return new System.Collections.Generic.KeyValuePair<object, TData>(id, data);
        });
    }

    /// <summary>
    /// Creates an <see cref="T:System.Collections.Generic.IEnumerable`1"/>  of <see cref="T:System.Tuple`3"/> from the
    /// specified data by extracting a data item, its source ID and its target ID using the specified data providers.
    /// </summary>
    /// <remarks>
    /// This method is lazy in the sense that no expensive query is performed until the result is enumerated.
    /// </remarks>
    /// <typeparam name="TData">
    /// The type of the data items.
    /// </typeparam>
    /// <typeparam name="TSourceId">
    /// The type of the source IDs.
    /// </typeparam>
    /// <typeparam name="TTargetId">
    /// The type of the target IDs.
    /// </typeparam>
    /// <param name="source">
    /// The sequence of data items.
    /// </param>
    /// <param name="sourceIdProvider">
    /// The source ID provider.
    /// </param>
    /// <param name="targetIdProvider">
    /// The target ID provider.
    /// </param>
    /// <param name="idProvider">
    /// The item ID provider - if null, the source ID is used as the data item ID.
    /// </param>
    /// <returns>
    /// A sequence of data item IDs, source node IDs and target node IDs.
    /// </returns>
    internal static System.Collections.Generic.IEnumerable<System.Tuple<object, TSourceId, TTargetId>>
      L3vf<TData, TSourceId, TTargetId>([CanBeNull] System.Collections.Generic.IEnumerable<TData> source,
        [Fxfb] N3vZ<TData, TSourceId> sourceIdProvider, [Fxfb] N3vZ<TData, TTargetId> targetIdProvider,
        [CanBeNull] V3vy<TSourceId> idProvider = null)
    {
      // A null source gives an empty sequence rather than throwing, so callers can enumerate
      // unconditionally.
      return source == null
        ? xxDX<System.Tuple<object, TSourceId, TTargetId>>.YxDD
        : System.Linq.Enumerable.Where(System.Linq.Enumerable.Select(
            source, data =>
              {
                TSourceId sourceId = sourceIdProvider( data );
                TTargetId targetId = targetIdProvider( data );
                // Items missing either endpoint ID are mapped to null and dropped by the Where
                // filter, so they never produce a tuple.
                return sourceId == null || targetId == null
                  ? null
                  : Tuple.Create<object, TSourceId, TTargetId>( idProvider == null ? sourceId : idProvider( sourceId ),
                          sourceId, targetId );
              } ), tuple => tuple != null );
    }
  }
}
