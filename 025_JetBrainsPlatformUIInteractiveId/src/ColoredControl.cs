/*
 * Renders a BeColoredControl as a Border whose background follows the model's Color, with the
 * content held in a ContentControl inside it.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.UI.Extensions;
using JetBrains.UI.Wpf;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Platform.UIInteractive.Ide.Controls.Utils.Converters;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [View(ViewKind.Default)]
  public class ColoredControl : ViewBase<BeColoredControl>
  {
    protected override System.Windows.UIElement OnRenderView(BeColoredControl automation)
    {
      var contentControl = new System.Windows.Controls.ContentControl
      {
        Content = automation.Content
      };

      // The border's DataContext is the model, so the Color path in the binding below resolves
      // against it.
      var htmlBorder = new System.Windows.Controls.Border
      {
        Child = contentControl,
        DataContext = automation
      };

      // The binding is one-way: color changes in the model repaint the background through
      // AbstractColorConverter, and nothing is written back.
      htmlBorder.Bind(System.Windows.Controls.Control.BackgroundProperty, new System.Windows.Data.Binding
      {
        Path = new System.Windows.PropertyPath("Color"),
        Mode = System.Windows.Data.BindingMode.OneWay,
        Converter = AbstractColorConverter.Instance
      });
      return htmlBorder;
    }
  }
}
