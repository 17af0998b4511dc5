// Stand-in for the platform's font styles of rich text.
using System;

namespace JetBrains.UI.RichText
{
  [Flags]
  public enum JetFontStyles
  {
    Regular = 0,
    Bold = 1,
    Italic = 2
  }
}
