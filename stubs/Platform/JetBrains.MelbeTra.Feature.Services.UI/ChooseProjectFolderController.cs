// Stand-in for the feature services' chooser of a project folder: which folders it offers (those that stand in the
// project), and the settings of a picker of them.
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.UI
{
  public static class ChooseProjectFolderController
  {
    public static bool FilterFolder(IProjectFolder folder) => folder.IsValid();

    /// <summary>The settings of a picker of the solution's folders: its projects at the top, each folder's folders that it
    /// offers under it, and a folder picked given as its path.</summary>
    public static CompletionPicker.CompletionPickerSettings ConfigureFolderChooser(Lifetime lifetime, IShellLocks locks, ISolution solution)
    {
      var settings = new CompletionPicker.CompletionPickerSettings();
      settings.ExpandPickerItem.Advise(lifetime, args =>
      {
        using (locks.UsingReadLock())
          args.Out = (args.In is IProjectFolder folder ? folder.GetSubItems().OfType<IProjectFolder>() : solution.GetAllProjects())
            .Where(FilterFolder).Cast<object>().ToList();
      });
      settings.TranslatePickerItem.Advise(lifetime, args => args.Out = (args.In as IProjectFolder)?.Location.FullPath);
      lifetime.OnTermination(settings.Dispose);
      return settings;
    }
  }
}
