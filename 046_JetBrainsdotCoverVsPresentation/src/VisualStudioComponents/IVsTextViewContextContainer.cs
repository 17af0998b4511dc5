/*
 * Holds an observable property containing a text view context of the given type.
 */
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Presentation.VisualStudioComponents
{
  public interface IVsTextViewContextContainer<TContext>
  {
    IProperty<TContext> Context { get; }
  }
}
