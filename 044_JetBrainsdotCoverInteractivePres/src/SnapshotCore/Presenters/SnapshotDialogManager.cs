/*
 * Shows Windows open and save dialogs for choosing coverage snapshot files, owned by the
 * application's main WPF window. The four public methods pass a title to one of two private
 * helpers: one for opening one or several files, and one for saving to a single file. Both helpers
 * read the starting folder from global settings before showing the dialog. Only when the user
 * confirms do they store the chosen file's folder back, so the next dialog opens where the last
 * one ended. On cancel, every out value is null and the result is false.
 */
using System;
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.UI.StdApplicationUI;
using Microsoft.Win32;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters
{
  [ShellComponent]
  public class SnapshotDialogManager : ISnapshotDialogManager
  {
    [SettingsKey(typeof(Missing), "Snapshot dialog manager settings")]
    public class SnapshotDilogManagerSettings
    {
      [SettingsEntry("", "InitialDirectory")]
      public readonly string InitialDirectory;
    }

    private const string SnapshotFileExtension = ".dcvr";
    /// <summary>
    /// Expands to "dotCover files (*.dcvr)|*.dcvr", so save dialogs offer only the snapshot
    /// extension.
    /// </summary>
    private static readonly string ourTargetSnapshotsFilter = String.Format("dotCover files (*{0})|*{0}", SnapshotFileExtension);
    /// <summary>
    /// Open dialogs add an "All files" entry after the snapshot filter, so files with any extension
    /// can still be picked.
    /// </summary>
    private static readonly string ourSourceSnapshotsFilter = ourTargetSnapshotsFilter + "|All files (*.*)|*.*";
    private readonly IGlobalSettingsProvider mySettingsProvider;
    private readonly IWpfMainWindow myWpfMainWindow;

    public SnapshotDialogManager([NotNull] IGlobalSettingsProvider settingsProvider, [NotNull] IWpfMainWindow wpfMainWindow)
    {
      mySettingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
      myWpfMainWindow = wpfMainWindow ?? throw new ArgumentNullException(nameof(wpfMainWindow));
    }

    public bool SelectSourceSnapshotForOpening(out string fileName)
    {
      string[] fileNames;
      // The array result is discarded because a single-select dialog yields exactly one file.
      return SelectSourceSnapshots("Open Coverage Snapshot", false, out fileName, out fileNames);
    }

    public bool SelectTargetSnapshotForSaving(string suggestedName, out string fileName)
    {
      return SelectTargetSnapshot("Save Coverage Snapshot As", suggestedName, out fileName);
    }

    public bool SelectSourceSnapshotsForMerging(out string[] fileNames)
    {
      string fileName;
      // The single name is discarded; merge callers use the full array of selected files.
      return SelectSourceSnapshots("Select Source Coverage Snapshots", true, out fileName, out fileNames);
    }

    public bool SelectTargetSnapshotForMerging(string suggestedName, out string fileName)
    {
      return SelectTargetSnapshot("Save Merged Coverage Snapshot As", suggestedName, out fileName);
    }

    private bool SelectSourceSnapshots(string dialogTitle, bool multiSelect, out string fileName, out string[] fileNames)
    {
      OpenFileDialog dialog = new OpenFileDialog
      {
        Title = dialogTitle,
        InitialDirectory = GetInitialDirectory(),
        CheckFileExists = true,
        Multiselect = multiSelect,
        Filter = ourSourceSnapshotsFilter
      };

      // ShowDialog returns a nullable bool, so comparing with true treats both null and false as a
      // cancel.
      if (dialog.ShowDialog(myWpfMainWindow.MainWpfWindow.Value) != true)
      {
        fileName = null;
        fileNames = null;
        return false;
      }

      // With multi-select, FileName is one of the selected files, and all of them share its
      // folder.
      SetInitialDirectory(System.IO.Path.GetDirectoryName(dialog.FileName));
      fileName = dialog.FileName;
      fileNames = dialog.FileNames;
      return true;
    }

    private bool SelectTargetSnapshot(string dialogTitle, string suggestedName, out string snapshot)
    {
      // The suggested name is cleaned before the extension is checked, so "Merged" becomes
      // "Merged.dcvr" while "run.dcvr" is left unchanged.
      string sanitizedSuggestedName = FilenameCleaner.RemoveInvalidFileNameChars(suggestedName);
      if (!sanitizedSuggestedName.EndsWith(SnapshotFileExtension))
        sanitizedSuggestedName += SnapshotFileExtension;

      SaveFileDialog dialog = new SaveFileDialog
      {
        Title = dialogTitle,
        InitialDirectory = GetInitialDirectory(),
        CheckFileExists = false,
        FileName = sanitizedSuggestedName,
        Filter = ourTargetSnapshotsFilter
      };

      if (dialog.ShowDialog(myWpfMainWindow.MainWpfWindow.Value) != true)
      {
        snapshot = null;
        return false;
      }

      SetInitialDirectory(System.IO.Path.GetDirectoryName(dialog.FileName));
      snapshot = dialog.FileName;
      return true;
    }

    private string GetInitialDirectory()
    {
      return mySettingsProvider.GetValue((SnapshotDilogManagerSettings s) => s.InitialDirectory);
    }

    private void SetInitialDirectory(string initialDirectory)
    {
      mySettingsProvider.SetValue((SnapshotDilogManagerSettings s) => s.InitialDirectory, initialDirectory);
    }
  }
}
