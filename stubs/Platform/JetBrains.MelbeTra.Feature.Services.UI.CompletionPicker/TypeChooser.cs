// Stand-in for the feature services' chooser of a type by its name (the goto-type search that fills its model is the
// engine's, not rebuilt): completion settings whose model is to list the solution's types (and its libraries', as the
// flag says) in the language, for the lifetime given.
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.UI.CompletionPicker
{
  public static class TypeChooser
  {
    public static CompletionPickerSettings CreateSettings(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag,
      PsiLanguageType language, IShellLocks locks, IMainWindowPopupWindowContext mainWindowPopupWindowContext)
    {
      var settings = new CompletionPickerSettings();
      lifetime.OnTermination(settings.Dispose);
      settings.CompletionModel.Value = new GotoByNameModel(lifetime);
      return settings;
    }
  }
}
