namespace zaldaNia.Support
{
  ///<summary>
  /// A delegate for item specific lookup.
  ///</summary>
  public delegate object TypeLookupFunc ( object subject, System.Type type );

  ///<summary>
  /// A delegate that creates a result for the given context.
  ///</summary>
  public delegate TResult ContextualFunc<TResult, TContext>( TContext context );
}
