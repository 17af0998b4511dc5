using System;
using System.ComponentModel;
using JetBrains.ProjectModel;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>
  /// One entry of the local history: a change recorded by a provider, stored under its id and shown by its provider's
  /// presenter.
  /// </summary>
  public interface ILocalHistoryItem : INotifyPropertyChanged
  {
    string ItemId { get; }
    DateTime TimeStamp { get; }
    RichText DisplayName { get; }
    bool DisplayNameIsCustomized { get; }
    int FilesAffected { get; }
    IconId Image { get; }
    ILocalHistoryProvider OriginatingProvider { get; }

    /// <summary>Lower values are reverted first.</summary>
    double RevertOrder { get; }

    /// <summary>False once the item no longer matches the files, e.g. after a revert undid it.</summary>
    bool IsValid();

    void Invalidate();

    /// <summary>Whether the item follows its project file when the file is moved or renamed.</summary>
    bool ListenToProjectFileChanges { get; }

    void HandleProjectFileChange(IProjectFile projectFile, FileSystemPath oldFilePath);
  }

  /// <summary>An item that a revert recorded.</summary>
  public interface IRevertedHistoryItem : ILocalHistoryItem
  {
  }

  /// <summary>An item of a change made outside the IDE.</summary>
  public interface IExternalChange : ILocalHistoryItem
  {
  }
}
