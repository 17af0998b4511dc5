// Stand-in for the platform's key of the text control in a data context.
using JetBrains.Application.DataContext;

namespace JetBrains.TextControl.DataContext
{
  public static class TextControlDataConstants
  {
    public static readonly DataConstant<ITextControl> TEXT_CONTROL = new DataConstant<ITextControl>("TEXT_CONTROL");
  }
}
