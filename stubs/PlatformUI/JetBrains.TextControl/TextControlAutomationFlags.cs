// Stand-in for the platform's options of a text control's view model.
using System;

namespace JetBrains.TextControl
{
  [Flags]
  public enum TextControlAutomationFlags
  {
    None = 0
  }
}
