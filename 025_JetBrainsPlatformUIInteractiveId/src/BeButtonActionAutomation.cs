/*
 * Exposes a button's icon, text, shortcut and enabled state as properties for UI automation, all
 * built in the constructor. The order of steps matters: the icon is read first, because the text
 * step chooses between header and tooltip by whether an icon exists. IsEnabled follows the
 * button's Enabled, and IsVisible starts true.
 */
using System.ComponentModel;
using JetBrains.Application.UI.Actions.Automations;
using JetBrains.DataFlow;
using JetBrains.IDE.UI;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.Util;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  public class BeButtonActionAutomation
  {
    public Property<object> Icon { get; private set; }
    public Property<object> Header { get; private set; }
    public Property<bool> ShowHeaderAlways { get; }
    public Property<object> ToolTip { get; private set; }
    public Property<object> Shortcut { get; private set; }
    public Property<bool> IsEnabled { get; }
    public Property<bool> IsVisible { get; }


    private ListEvents<IActionAutomation> myActions;

    /// <summary>
    /// Created on first read and reused afterwards.
    /// </summary>
    public IListEvents<IActionAutomation> Items =>
      myActions ?? (myActions = new ListEvents<IActionAutomation>("ActionAutomationMockBase::Items"));

    public BeButtonActionAutomation(Lifetime lifetime, BeAbstractButton button, IconHostBase iconHost)
    {
      // Must stay first, because BindText reads Icon.Value and Icon is unassigned until BindIcon
      // runs.
      BindIcon(lifetime, button, iconHost);
      BindText(lifetime, button);

      IsEnabled = new Property<bool>("IsEnabled", true);
      IsEnabled.Bind(lifetime, button.Enabled);

      IsVisible = new Property<bool>("IsVisible", true);

      ShowHeaderAlways = new Property<bool>("ShowHeaderAlways");
    }

    private void BindText(Lifetime lifetime, BeAbstractButton button)
    {
      Header = new Property<object>(lifetime, "Header");
      ToolTip = new Property<object>(lifetime, "ToolTip");

      var text = button.Content.GetText();
      // With no icon the text becomes the header. With an icon it goes to the tooltip instead,
      // falling back to the button's own tooltip when the text is blank.
      if (Icon.Value == null)
      {
        Header.Value = text;
      }
      else
      {
        ToolTip.Value = string.IsNullOrWhiteSpace(text) ? button.Tooltip.Value : text;
      }

      var shortcutIndex = button.Content.ShortcutIndex.Value;
      // For text "Open" and index 0 this is 'O', and a negative index gives a space.
      var shortcutText = shortcutIndex >= 0 ? text?[shortcutIndex] : ' ';
      Shortcut = new Property<object>(lifetime, "Shortcut", shortcutText, true);
    }

    private void BindIcon(Lifetime lifetime, BeAbstractButton button, IconHostBase host)
    {
      Icon = new Property<object>(lifetime, "Icon")
      {
        Value = host.UnTransform(button.Content.Icon.Value)
      };
    }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
