/*
 * Opens the template chooser for the surround-with action and returns the template the user picks.
 * The dialog gets no quick list supports, only the given scope points and a data context built
 * from the text control. It is limited to SurroundWith templates, and it lives inside a lifetime
 * created for the call and is disposed before that lifetime ends.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.Components;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Support;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.MelbeTra.LiveTemplates.Surround;
using JetBrains.MelbeTra.LiveTemplates.UI;
using JetBrains.TextControl;
using JetBrains.TextControl.DataContext;
using JetBrains.Util.Collections;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates
{
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  [ShellComponent]
  public class WinFormsSurroundChooseTemplateByDialogProvider : ISurroundChooseTemplateByDialogProvider
  {
    private readonly IUIApplication myUiapp;

    public WinFormsSurroundChooseTemplateByDialogProvider(IUIApplication uiapp)
    {
      myUiapp = uiapp;
    }

    public Template ChooseTemplateByDialog(ITextControl textControl, List<ITemplateScopePoint> realScopePoints)
    {
      var result = Lifetime.Using(lt =>
      {
        // An empty quick list collection is passed, so only the scope points and the text
        // control's data context shape what the dialog offers.
        using(var dlg = new TemplateChooserDialog(lt, EnumerableCollection<QuickListSupport>.Empty, realScopePoints, textControl.ToDataContext(), TemplateApplicability.SurroundWith))
          return dlg.ShowDialog(myUiapp);
      });
      return result;
    }
  }
}
