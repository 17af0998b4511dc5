// Stand-in for the contract of the AI assistant's factory of the explanation of the exception the debugger stops at (a
// plug-in that may be installed, which then hands it in): whether the feature is on, and the element that explains it.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Feature.Services.Debugger
{
  public interface IExplainExceptionAdornmentFactory
  {
    IProperty<bool> IsExplainExceptionEnabled { get; }

    System.Windows.UIElement CreateAdornment(Lifetime lifetime, ITextControl editor);
  }
}
