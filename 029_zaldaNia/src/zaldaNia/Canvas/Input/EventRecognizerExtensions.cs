using System;

using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Extensions for <see cref="IEventFilter"/>s and <see cref="EventFilterPredicate"/>s.
  /// </summary>
  public static class EventRecognizerExtensions
  {
    /// <summary>
    /// Combines two <see cref="IEventFilter"/> recognizers into one.
    /// </summary>
    /// <param name="recognizer">The recognizer.</param>
    /// <param name="other">The other recognizer.</param>
    [NotNull]
    public static IEventFilter And([NotNull]this IEventFilter recognizer, [NotNull]IEventFilter other)
    {
      return RecognizerFactory.AllOf(new[] { recognizer, other });
    }


    /// <summary>
    /// Combine the specified event handlers
    /// </summary>
    /// <param name="handler">The handler.</param>
    /// <param name="other">The other.</param>
    /// <returns>A new event handler.</returns>
    public static TransitionHandler And(this TransitionHandler handler, TransitionHandler other)
    {
      // Runs handler first, then other, with the same args. If handler throws, other is not
      // called. Both delegates are only invoked when the combined handler runs, so a null one
      // fails then, not here.
      return args 
        =>
          {
            handler(args);
            other(args);
          };
    }

    /// <summary>
    /// Combines two <see cref="IEventFilter"/> recognizers into one.
    /// </summary>
    /// <param name="recognizer">The recognizer.</param>
    /// <param name="other">The other recognizer.</param>
    [NotNull]
    public static IEventFilter Or([NotNull]this IEventFilter recognizer, [NotNull]IEventFilter other)
    {
      return RecognizerFactory.AnyOf(new[] { recognizer, other });
    }

    /// <summary>
    /// Combines a <see cref="IEventFilter"/> and an <see cref="EventFilterPredicate"/> into one recognizer.
    /// </summary>
    /// <param name="recognizer">This instance</param>
    /// <param name="other">The other <see cref="EventFilterPredicate"/> instance.</param>
    /// <returns>A new recognizer instance</returns>
    [NotNull]
    public static IEventFilter And([NotNull]this IEventFilter recognizer, [NotNull]EventFilterPredicate other)
    {
      return RecognizerFactory.AllOf(new[] { recognizer, RecognizerFactory.Create(other) });
    }

    /// <summary>
    /// Combines a <see cref="IEventFilter"/> and an <see cref="EventFilterPredicate"/> into one recognizer.
    /// </summary>
    /// <param name="recognizer">This instance</param>
    /// <param name="other">The other <see cref="EventFilterPredicate"/> instance.</param>
    /// <returns>A new recognizer instance</returns>
    [NotNull]
    public static IEventFilter Or([NotNull]this IEventFilter recognizer, [NotNull]EventFilterPredicate other)
    {
      return RecognizerFactory.AnyOf(new[] { recognizer, RecognizerFactory.Create(other) });
    }

    /// <summary>
    /// A recognizer that matches the whole input that the given recognizer does not match.
    /// </summary>
    /// <param name="recognizer">This instance.</param>
    /// <returns>A new recognizer instance</returns>
    [NotNull]
    public static IEventFilter Not([NotNull]this IEventFilter recognizer)
    {
      return new NegatedRecognizer(recognizer);
    }

    #region Nested type: NegatedRecognizer

    /// <summary>
    /// Wraps a filter and inverts its result. It keeps a reference to the wrapped filter, so later
    /// changes to that filter's state show up here too.
    /// </summary>
    private sealed class NegatedRecognizer : IEventFilter
    {
      private readonly IEventFilter inner;

      public NegatedRecognizer(IEventFilter recognizer)
      {
        inner = recognizer;
      }

      public bool Filter(object eventSource, EventArgs eventArg)
      {
        // Same source and args as the wrapped filter, so an event passes exactly when the wrapped
        // filter rejects it.
        return !inner.Filter(eventSource, eventArg);
      }
    }

    #endregion
  }
}
