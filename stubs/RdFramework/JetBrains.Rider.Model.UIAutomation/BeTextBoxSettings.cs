// Stand-in for the IDE's model of a text box's settings (the IDE's UI, not rebuilt): a code font, camel humps in its
// completion, read-only.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeTextBoxSettings
  {
    public IViewableProperty<bool> Monospace { get; } = new ViewableProperty<bool>(false);

    public IViewableProperty<bool> UseCamelHumps { get; } = new ViewableProperty<bool>(false);

    public IViewableProperty<bool> Readonly { get; } = new ViewableProperty<bool>(false);
  }
}
