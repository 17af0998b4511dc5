// Stand-in for the platform's running id of a text control: one a control, given when first asked for.
using System.Runtime.CompilerServices;
using System.Threading;

namespace JetBrains.TextControl
{
  public static class TextControlIdEx
  {
    private static readonly ConditionalWeakTable<ITextControl, object> ourIds = new ConditionalWeakTable<ITextControl, object>();
    private static int ourLastId;

    extension(ITextControl textControl)
    {
      public RunningTextControlId Id => (RunningTextControlId) ourIds.GetValue(textControl, _ => new RunningTextControlId(Interlocked.Increment(ref ourLastId)));
    }
  }
}
