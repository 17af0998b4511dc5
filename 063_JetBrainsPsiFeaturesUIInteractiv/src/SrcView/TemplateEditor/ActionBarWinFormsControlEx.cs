using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JetBrains.Application.UI.ActionSystem.ActionBar;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor
{
  /// <summary>
  /// The WinForms control of an action bar, for the WinForms views of the templates' explorer: a panel of the bar's
  /// height that carries the bar for the host to draw its actions in, and that is its own control.
  /// </summary>
  internal static class ActionBarWinFormsControlEx
  {
    private static readonly ConditionalWeakTable<IActionBar, ActionBarHost> ourHosts = new ConditionalWeakTable<IActionBar, ActionBarHost>();

    internal sealed class ActionBarHost : Panel
    {
      public IActionBar ActionBar { get; set; }

      public Control Control => this;
    }

    extension(IActionBar actionBar)
    {
      public ActionBarHost Control => ourHosts.GetValue(actionBar, bar => new ActionBarHost {ActionBar = bar, Height = 24});
    }
  }
}
