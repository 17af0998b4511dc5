using System.Collections.ObjectModel;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>
  /// Keeps the solution's history items, newest first, and stores and reads them through their providers.
  /// </summary>
  public interface ILocalHistoryManager
  {
    ISolution Solution { get; }
    IContextBoundSettingsStore SettingsStore { get; }
    IProperty<bool> IsLocalHistoryEnabled { get; }
    IProperty<LocalHistoryStorePeriod> StorePeriod { get; }
    ReadOnlyCollection<ILocalHistoryItem> History { get; }
    ISimpleSignal HistoryChanged { get; }

    void RegisterHistoryItem(ILocalHistoryItem item);

    /// <summary>Changes to the path, and to what is under it, are not recorded.</summary>
    void IgnorePath(FileSystemPath path);

    void Marshal(UnsafeWriter writer, ILocalHistoryItem value);

    ILocalHistoryItem Unmarshal(UnsafeReader reader);
  }

  /// <summary>The text of each file as last stored, to rebuild its earlier versions from the history.</summary>
  public interface IFileTextCache
  {
    [JetBrains.Annotations.CanBeNull]
    string GetStoredText(FileSystemPath path);
  }
}
