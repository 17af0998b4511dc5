// Stand-in for the platform's view of a manager's text controls: each one, running now or later, with a lifetime that
// ends when it stops running or the lifetime given ends.
using System;
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl
{
  public static class TextControlsViewEx
  {
    extension(ICollection<ITextControl> textControls)
    {
      public void View(Lifetime lifetime, Action<Lifetime, ITextControl> handler) => textControls.ForEachItem(lifetime, handler);
    }
  }
}
