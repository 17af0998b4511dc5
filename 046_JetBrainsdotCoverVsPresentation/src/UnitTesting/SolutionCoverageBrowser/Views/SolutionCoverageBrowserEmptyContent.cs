/*
 * Builds the placeholder label for the unit test coverage window when there is no coverage data.
 * It shows a bold heading and, when a shortcut is bound to CoverTestsInCurrentContextAction, a
 * hint to cover unit tests with it. Colours come from the application's theming and update for as
 * long as the lifetime lasts.
 */
using System.Drawing;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application;
using JetBrains.dotCover.Ide.Core.UnitTesting.Actions;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionManager;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.DataFlow;
using JetBrains.UI.Controls;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Views
{
  sealed class SolutionCoverageBrowserEmptyContent : RichTextLabel
  {
    public SolutionCoverageBrowserEmptyContent(Lifetime lifetime, IActionManager actionManager,
      IUIApplication uiApplication) : base(uiApplication)
    {      
      // Live theme colours. The current values are copied below, and the Change subscriptions keep
      // them updated after a theme switch.
      var backColorProperty = uiApplication.Theming.CreateLiveColor(lifetime, ThemeColor.ToolWindowBackground);
      var foreColorProperty = uiApplication.Theming.CreateLiveColor(lifetime, ThemeColor.ToolWindowForeground);
      BackColor = backColorProperty.Value.GDIColor;
      ForeColor = foreColorProperty.Value.GDIColor;
      Dock = System.Windows.Forms.DockStyle.Fill;

      RichTextBlock.Add(new RichText("No coverage info.", new TextStyle(FontStyle.Bold)));

      // The shortcut text is empty when no shortcut is bound to the cover-tests action. In that
      // case only the heading appears.
      var presentableShortcutText =
        actionManager.ShortcutManagerEx().GetPresentableShortcutText<CoverTestsInCurrentContextAction>();
      if (!string.IsNullOrEmpty(presentableShortcutText))
      {
        RichTextBlock.Add(new RichText($"Use {presentableShortcutText} to cover Unit Tests", TextStyle.Default));
      }

      // Centres the text block inside the label, which fills the window.
      RichTextBlock.Parameters = new RichTextBlockParameters(8, ContentAlignment.MiddleCenter);
      
      backColorProperty.Change.Advise_NewNotNull(lifetime, x => BackColor = x.New.GDIColor);
      foreColorProperty.Change.Advise_NewNotNull(lifetime, x => ForeColor = x.New.GDIColor);        
      
      // Binds the control to the same lifetime that owns the colour subscriptions.
      this.BindToLifetime(lifetime);
    }
  }
}
