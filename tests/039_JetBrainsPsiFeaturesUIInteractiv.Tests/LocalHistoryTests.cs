using System;
using System.IO;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Textual;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tests
{
  public class LocalHistoryTests
  {
    private FileSystemPath myFolder;
    private SettingsStore mySettings;
    private Editors myEditors;

    [SetUp]
    public void SetUp()
    {
      myFolder = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "LocalHistory" + Guid.NewGuid().ToString("N")));
      Directory.CreateDirectory(myFolder.FullPath);
      mySettings = new SettingsStore();
      mySettings.SetValue((LocalHistorySettingsKey key) => key.LocalHistoryIsEnabled, true);
      myEditors = new Editors();
    }

    [TearDown]
    public void TearDown() => Directory.Delete(myFolder.FullPath, true);

    private FileSystemPath Save(string name, params string[] lines)
    {
      var path = myFolder.Combine(name);
      File.WriteAllText(path.FullPath, string.Join("\n", lines));
      return path;
    }

    /// <summary>Opens the solution, and waits for the local history to have the count of items.</summary>
    private LocalHistorySolution Open(int items)
    {
      var solution = new LocalHistorySolution(myFolder, mySettings, myEditors, "Model.cpp");
      Assert.That(solution.WaitFor(() => solution.Get<ILocalHistoryManager>().History.Count == items), Is.True);
      return solution;
    }

    [Test]
    public void TwoSavesOfAFileAreRecordedAndTheOlderTextIsGivenBack()
    {
      var model = Save("Model.cpp", "int a;", "int b;");
      using (var solution = new LocalHistorySolution(myFolder, mySettings, myEditors, "Model.cpp"))
        Assert.That(solution.WaitFor(() => solution.Get<FileTextCache>().GetStoredText(model) != null), Is.True);

      Save("Model.cpp", "int a;", "int b2;");
      using (Open(1))
        System.Threading.Thread.Sleep(1100); // the history keeps its items' times to the second
      Save("Model.cpp", "int a;", "int b2;", "int c;");
      using (var solution = Open(2))
      {
        var history = solution.Get<ILocalHistoryManager>();
        var older = (CombinedLocalHistoryItem) history.History[1];
        Assert.That(older.DisplayName.Text, Is.EqualTo("External Change"));
        var change = (TextHistoryItem) older.ChildItems.Single();
        Assert.That(change.PathToFile, Is.EqualTo(model));

        var viewAtRevision = solution.Get<LocalHistoryActionManager>().GetAvailableActions<IViewAtRevisionAction>(change).Single();
        viewAtRevision.Execute(change, history);
        Assert.That(solution.WaitFor(() => myEditors.Opened.Count == 1), Is.True);
        Assert.That(File.ReadAllLines(myEditors.Opened[0].FullPath), Is.EqualTo(new[] {"int a;", "int b2;"}));
      }
    }
  }
}
