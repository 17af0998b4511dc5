/*
 * Wraps the WinForms open and save dialogs with an XML-first filter and converts the chosen name
 * to a FileSystemPath. It returns null when the user cancels.
 */
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Util;

namespace JetBrains.dotTrace.Configuration2Xml.Product.Components
{
  [ShellComponent]
  public class SaveOpenFileDialogComponent
  {
    const string Filter = @"Xml files (*.xml)|*.xml|All files (*.*)|*.*";
    [CanBeNull]
    public FileSystemPath GetOpenFile()
    {
      OpenFileDialog dlg = new OpenFileDialog
      {
        CheckFileExists = true,
        AddExtension = false,
        ValidateNames = true,
        Multiselect = false,
        RestoreDirectory = true,
        Filter = Filter,
      };
      if (dlg.ShowDialog() != DialogResult.OK)
        return null;

      var path = FileSystemPath.TryParse(dlg.FileName);
      // Returns null when the chosen name cannot be parsed, is not absolute or does not point to
      // an existing file.
      return !path.IsNullOrEmpty() && path.IsAbsolute && path.ExistsFile ? path : null;
    }

    [CanBeNull]
    public FileSystemPath GetSaveFile()
    {
      SaveFileDialog dlg = new SaveFileDialog
      {
        AddExtension = true,
        ValidateNames = true,
        RestoreDirectory = true,
        Filter = Filter
      };
      // Any result other than OK, including Cancel, yields null.
      if (dlg.ShowDialog() != DialogResult.OK)
        return null;
      // No existence check is made here, since a save target may be a new file. With AddExtension
      // set, a name typed without an extension gets the selected filter's extension.
      return FileSystemPath.TryParse(dlg.FileName);
    }
  }
}
