using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory;
using JetBrains.Util;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tests
{
  public class LocalHistoryTests
  {
    /// <summary>The errors that the log gets.</summary>
    private sealed class Errors : List<string>, ILogEventListener
    {
      public void OnLogEvent(LogEvent logEvent)
      {
        lock (this)
          Add(logEvent.Message);
      }
    }

    [Test]
    public void AFileSavedAgainWithTheSameTextBetweenSessionsIsRescannedWithoutAnError()
    {
      var folder = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "LocalHistory" + Guid.NewGuid().ToString("N")));
      Directory.CreateDirectory(folder.FullPath);
      var model = folder.Combine("Model.cpp");
      File.WriteAllText(model.FullPath, "int a;");
      var settings = new SettingsStore();
      settings.SetValue((LocalHistorySettingsKey key) => key.LocalHistoryIsEnabled, true);
      var errors = new Errors();
      try
      {
        using (var log = new LifetimeDefinition())
        {
          LogManager.Instance.AddOmnipresentLogger(log.Lifetime, errors, LoggingLevel.ERROR);
          foreach (var edit in new[] {"int a;", "int b;"})
            using (var solution = new OpenSolution(folder, settings, new Editors(), "Model.cpp"))
            {
              // The history's components that the cache takes (its zone's others draw with WPF).
              solution.Container.Register(solution.Container.Create(typeof(LocalHistoryListeningService)));
              var cache = (FileTextCache) solution.Container.Create(typeof(FileTextCache));
              // An edit that comes while the files are rescanned is stored once the rescan is over.
              cache.UpdateStoredText(solution.Solution.FindProjectItemsByLocation(model).OfType<IProjectFile>().Single(), edit, DateTime.UtcNow);
              Assert.That(solution.WaitFor(() => cache.GetStoredText(model) == edit), Is.True);
              // The edit is saved, and before the next session saved again with the same text.
              File.WriteAllText(model.FullPath, edit);
              File.SetLastWriteTimeUtc(model.FullPath, DateTime.UtcNow.AddMinutes(1));
            }
        }
        Assert.That(errors, Is.Empty);
      }
      finally
      {
        Directory.Delete(folder.FullPath, true);
      }
    }
  }
}
