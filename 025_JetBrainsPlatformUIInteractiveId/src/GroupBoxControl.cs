/*
 * Renders a BeGroupBox as a WPF GroupBox headed by the model's Title and holding its content, and
 * registers the box with ControlUtils once it has loaded.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Platform.UIInteractive.Ide.Controls.Utils;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.Wpf;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [View(ViewKind.Default)]
  public class GroupBoxControl : ViewBase<BeGroupBox>
  {
    protected override System.Windows.UIElement OnRenderView(BeGroupBox automation)
    {
      var groupBox = new System.Windows.Controls.GroupBox
      {
        Header = automation.Title,
        Content = new System.Windows.Controls.ContentPresenter{Content = automation.Content}
      };
      
      groupBox.Loaded += (sender, args) => { ControlUtils.RegisterControl(groupBox); };

      return groupBox;
    }
  }
}
