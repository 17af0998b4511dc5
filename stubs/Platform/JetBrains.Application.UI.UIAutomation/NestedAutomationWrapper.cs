// Stand-in for the platform's view model that shows another view model, which may change.
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.UIAutomation
{
  public class NestedAutomationWrapper : AAutomation
  {
    public NestedAutomationWrapper()
    {
    }

    public NestedAutomationWrapper(IAutomation content)
    {
      Content.Value = content;
    }

    /// <summary>The view model shown.</summary>
    public IProperty<IAutomation> Content { get; } = new Property<IAutomation>("NestedAutomationWrapper.Content");
  }
}
