/*
 * Builds the placeholder label for the coverage results window when no snapshot is open. It shows
 * a bold heading and, when a shortcut is bound to OpenSnapshotAction, a hint with that shortcut.
 * It keeps its colours in step with the tool window theme for as long as the lifetime lasts.
 */
#nullable enable
using System.Drawing;
using JetBrains.Application;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionManager;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.DataFlow;
using JetBrains.UI.Controls;

namespace JetBrains.dotCover.Vs.Presentation.CoverageResultsBrowser.Views
{
  sealed class CoverageResultsBrowserEmptyContent : RichTextLabel
  {
    public CoverageResultsBrowserEmptyContent(Lifetime lifetime,
      IColorThemeManager colorThemeManager,
      IActionManager actionManager,
      IUIApplication uiApplication) : base(uiApplication)
    {
      // Live colours follow theme switches. The current values are copied now, and the Change
      // subscriptions below keep them updated.
      var backColorProperty = colorThemeManager.CreateLiveColor(lifetime, ThemeColor.ToolWindowBackground);
      var foreColorProperty = colorThemeManager.CreateLiveColor(lifetime, ThemeColor.ToolWindowForeground);
      BackColor = backColorProperty.Value.GDIColor;
      ForeColor = foreColorProperty.Value.GDIColor;
      Dock = System.Windows.Forms.DockStyle.Fill;

      RichTextBlock.Add(new RichText("No open coverage snapshots", new TextStyle(FontStyle.Bold)));

      // The shortcut text is empty when no shortcut is bound to OpenSnapshotAction. In that case
      // only the heading is added.
      var presentableShortcutText = actionManager.ShortcutManagerEx().GetPresentableShortcutText<OpenSnapshotAction>();
      if (!string.IsNullOrEmpty(presentableShortcutText))
      {
        RichTextBlock.Add(new RichText($"Use {presentableShortcutText}", TextStyle.Default));
      }

      // Centres the text block in the label, which fills the whole window because Dock is Fill.
      RichTextBlock.Parameters = new RichTextBlockParameters(8, ContentAlignment.MiddleCenter);

      backColorProperty.Change.Advise_NewNotNull(lifetime, x => BackColor = x.New.GDIColor);
      foreColorProperty.Change.Advise_NewNotNull(lifetime, x => ForeColor = x.New.GDIColor);        
      
      // Binds the control to the same lifetime that owns the colour subscriptions above.
      this.BindToLifetime(lifetime);
    }
  }
}
