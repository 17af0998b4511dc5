/*
 * Lets the user save the current diagram as a PNG image. Update enables the action only when the
 * data context carries a diagram descriptor. Execute fetches the same descriptor and asks for a
 * path through a save dialog that opens in the user's documents folder with a fixed default name.
 * It then hands the parsed path to the descriptor's wrapper for the export.
 */
using System;
using System.Windows.Forms;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Actions;
using JetBrains.Util;

namespace JetBrains.Diagramming.Actions
{
  [Action("Export To PNG...", Id = 2552, Icon = typeof(CommonThemedIcons.Export))]
  public class ExportToPictureAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var diagramContext = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor);
      // Only the return value expresses availability; the presentation is left unchanged.
      if (diagramContext != null)
        return true;
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var diagramDescriptorBase = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor);
      if (diagramDescriptorBase == null)
        return;

      using (var dialog = new SaveFileDialog())
      {
        dialog.OverwritePrompt = true;

        var defaultName = $@"Dependencies Graph";

        dialog.FileName = $@"{defaultName}";
        dialog.DefaultExt = "png";
        dialog.Filter = @"Architecture Graph (*.png)|*.png";
        dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        if (dialog.ShowDialog() != DialogResult.OK)
          return; //Cancel - do nothig

        // A dialog name that does not parse yields an empty path, and the export is skipped
        // instead of attempted.
        var fileName = FileSystemPath.TryParse(dialog.FileName);
        if (fileName.IsEmpty)
          return;

        diagramDescriptorBase.JalsaTroWrapper.ExportToPng(fileName);
      }
    }
  }
}
