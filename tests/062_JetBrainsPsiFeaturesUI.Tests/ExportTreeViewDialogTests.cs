/*
 * Writes an exported tree to a file in a fresh temporary folder, then creates the export dialog by
 * reflection over that file. It checks that the save button follows whether a file name is
 * entered, and that clicking it copies the exported content to the chosen path. The finally block
 * deletes the folder whatever the assertions do.
 */
using System;
using System.IO;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Psi.Features.UI.DevExpressTreeView;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.Psi.Features.UI.Tests
{
  public class ExportTreeViewDialogTests
  {
    [Test]
    public void TheExportedTreeIsSavedUnderTheNameTheUserGives()
    {
      var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "062-export-" + Guid.NewGuid().ToString("N")));
      try
      {
        // The tree browser exports its tree to a file, and shows it in the dialog.
        var exported = Path.Combine(folder.FullName, "export.xml");
        File.WriteAllText(exported, "<tree><node>Project</node></tree>");
        // The dialog type is looked up by its full name in the tree control's assembly; passing
        // true makes GetType throw instead of returning null when the name is absent.
        var type = typeof(DevExpressTreeControl).Assembly.GetType("JetBrains.Psi.Features.UI.DevExpressTreeView.ExportTreeViewDialog", true);
        using (var dialog = (Form) Activator.CreateInstance(type, new WindowBranding(new HostInfo("Ide", "Ide", 1, false)), "Usages", JetBrains.Application.UI.TreeBrowser.ExportTreeViewFormat.Xml, FileSystemPath.Parse(exported)))
        {
          dialog.Show();
          // The title is "Export " followed by the caption argument, here "Usages".
          Assert.That(dialog.Text, Is.EqualTo("Export Usages"));
          var fileName = (TextBox) dialog.Controls["myFileNameTextbox"];
          var save = (Button) dialog.Controls["mySaveToFileButton"];
          // With the name box empty the save button starts disabled; the next steps set, clear and
          // set the name again to check that the button tracks each change.
          Assert.That(save.Enabled, Is.False);

          var saved = Path.Combine(folder.FullName, "saved.xml");
          fileName.Text = saved;
          Assert.That(save.Enabled, Is.True);
          fileName.Text = "";
          Assert.That(save.Enabled, Is.False);
          fileName.Text = saved;
          save.PerformClick();
          Assert.That(dialog.DialogResult, Is.EqualTo(DialogResult.OK));
          Assert.That(File.ReadAllText(saved), Is.EqualTo("<tree><node>Project</node></tree>"));
        }
      }
      finally
      {
        // The recursive delete removes export.xml, saved.xml and the folder together.
        folder.Delete(true);
      }
    }
  }
}
