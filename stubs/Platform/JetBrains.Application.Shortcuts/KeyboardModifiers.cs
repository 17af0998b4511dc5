// Stand-in for the platform's keyboard modifiers held down with a click or key.
using System;

namespace JetBrains.Application.Shortcuts
{
  [Flags]
  public enum KeyboardModifiers
  {
    None = 0,
    Shift = 1,
    Control = 2,
    Alt = 4
  }
}
