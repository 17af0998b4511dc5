namespace zaldaNia.Support {

  /// <summary>
  /// A function that computes a result from a context.
  /// </summary>
  public delegate TResult ContextFunction<TResult, TContext>(TContext context);
}
