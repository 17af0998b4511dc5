using System;
using System.ComponentModel;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>
  /// What every item has: its id, time, number of files, provider, an optional name given by the user, and whether it
  /// still matches the files.
  /// </summary>
  public abstract class LocalHistoryItemBase : ILocalHistoryItem
  {
    [CanBeNull] private readonly string myCustomDisplayName;
    private bool myIsValid;
    [CanBeNull] protected RichText myCachedDisplayName;

    protected LocalHistoryItemBase(string itemId, int filesAffected, DateTime timeStamp,
      [NotNull] ILocalHistoryProvider originatingProvider, [CanBeNull] string customDisplayName, bool isValid)
    {
      ItemId = itemId;
      FilesAffected = filesAffected;
      TimeStamp = timeStamp;
      OriginatingProvider = originatingProvider;
      myCustomDisplayName = customDisplayName;
      myIsValid = isValid;
    }

    public string ItemId { get; }
    public DateTime TimeStamp { get; }
    public int FilesAffected { get; }
    public ILocalHistoryProvider OriginatingProvider { get; }
    public abstract double RevertOrder { get; }
    public virtual IconId Image => null;

    public bool DisplayNameIsCustomized => myCustomDisplayName != null;

    /// <summary>The name given by the user, else the one the item builds, built once until it is cleared.</summary>
    public RichText DisplayName =>
      myCustomDisplayName ?? myCachedDisplayName ?? (myCachedDisplayName = GetDisplayName());

    protected virtual RichText GetDisplayName() => new RichText(GetType().Name);

    public bool IsValid() => myIsValid;

    public void Invalidate()
    {
      if (!myIsValid)
        return;
      myIsValid = false;
      OnPropertyChanged("IsValid");
    }

    public virtual bool ListenToProjectFileChanges => false;

    public virtual void HandleProjectFileChange(IProjectFile projectFile, FileSystemPath oldFilePath)
    {
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName) =>
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }
}
