/*
 * Adapts a protocol button model into observable automation state: icon, header, tooltip,
 * mnemonic, enabled flag and an Execute command. Both public constructors, labelled and icon-only,
 * forward to the private one, which copies the current protocol values into lifetime-scoped
 * properties. Only the enabled flag stays bound afterwards. Executing the command fires the
 * action's Click signal.
 */
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.UI.Actions.Automations;
using JetBrains.Application.UI.Commands;
using JetBrains.DataFlow;
using JetBrains.IDE.UI;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Rider.Model;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.RichText;
using IActionAutomation = JetBrains.Application.UI.Actions.Automations.IActionAutomation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  public class BeButtonExecutableAutomation : IActionExecutableAutomation
  {
    public Property<object> Icon { get; }
    public Property<object> Header { get; }
    public Property<bool> ShowHeaderAlways { get; }
    public Property<object> ToolTip { get; }
    public Property<object> Shortcut { get; }
    public Property<bool> IsEnabled { get; }
    public Property<bool> IsVisible { get; }
    public ICommand Execute { get; protected set; }

    private ListEvents<IActionAutomation> myActions;

    /// <summary>
    /// The list is created on first access, so a button whose items are never read never allocates
    /// it.
    /// </summary>
    public IListEvents<IActionAutomation> Items => myActions ?? (myActions = new ListEvents<IActionAutomation>("ActionAutomationMockBase::Items"));

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public BeButtonExecutableAutomation([NotNull] BeRichText label, [NotNull] BeButtonAction action,
      [NotNull] Lifetime lifetime, IconHostBase iconHostBase, [CanBeNull] IRdProperty<bool> enabled, [CanBeNull] IRdProperty<string> labelTooltip, bool showTextAlways = false)
    : this(action, lifetime, iconHostBase, showTextAlways, label.Text, labelTooltip, label.Icon.Maybe.ValueOrDefault, label.ShortcutIndex, enabled)
    {
    }

    /// <summary>
    /// Icon-only form: it passes no header text and no shortcut index, so the header is empty and
    /// the mnemonic falls back to a space.
    /// </summary>
    public BeButtonExecutableAutomation([NotNull] BeIcon icon, [NotNull] IRdProperty<string> tooltip, [NotNull] BeButtonAction action,
      [CanBeNull] IRdProperty<bool> enabled, [NotNull] Lifetime lifetime, IconHostBase iconHostBase)
    : this(action, lifetime, iconHostBase, false, null, tooltip, icon.Icon, null, enabled)
    {
    }

    private BeButtonExecutableAutomation([NotNull] BeButtonAction action, [NotNull] Lifetime lifetime, IconHostBase iconHostBase, bool showTextAlways,
        [CanBeNull] IRdProperty<ModelRichText> text, [CanBeNull] IRdProperty<string> tooltip, Icon icon, [CanBeNull] IRdProperty<int> shortcutIndex, [CanBeNull] IRdProperty<bool> enabled)
    {
      Icon = new Property<object>(lifetime, "Icon", iconHostBase.UnTransform(icon));

      // A missing text property or an unset value both give an empty header rather than null.
      var t = text?.Maybe.ValueOrDefault?.ToRichText() ?? new RichText("");
      Header = new Property<object>(lifetime, "Header", t);

      ToolTip = new Property<object>(lifetime, "ToolTip", tooltip?.Maybe.ValueOrDefault ?? "");
      
      const char mnemonicDefault = ' ';

      // A non-negative index picks that character of the header text, so header "Open" with index
      // 0 gives 'O'. A missing or negative index gives a space.
      var shortcut = (shortcutIndex?.Maybe.ValueOrDefault ?? -1) >= 0 ? t.Text[shortcutIndex.Maybe.ValueOrDefault] : mnemonicDefault;
      Shortcut = new Property<object>(lifetime, "Shortcut", shortcut);

      // Starts from the current protocol value, or true when no enabled property exists or it has
      // no value yet.
      IsEnabled = new Property<bool>("IsEnabled", enabled?.Maybe.ValueOrDefault ?? true);
      if (enabled != null)
      {
        IsEnabled.Bind(lifetime, enabled);
        IsVisible = new Property<bool>("IsVisible", true);
      }
      ShowHeaderAlways = new Property<bool>("ShowHeaderAlways", showTextAlways);
      // Can-execute reads the protocol property on each query, so it follows later changes. With
      // no property, the command is always executable.
      Execute = new DelegateCommand(() => action.Click.Fire(RdVoid.Instance), () => enabled?.Value ?? true);
    }
  }
}
