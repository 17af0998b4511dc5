// Stand-in for the structural replace's window of the conflicts found (the engine's UI, not rebuilt): the conflicts
// listed, and a Replace button that runs the replace of the rest and closes the window.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.StructuralSearch
{
  public class ReplaceOccurrencesConflictsWindow : Form
  {
    public ReplaceOccurrencesConflictsWindow(IWindowBranding windowBranding, string subtitle, List<IConflict> conflicts, ISolution solution)
    {
      Text = subtitle;
      var list = new ListBox {Dock = DockStyle.Fill};
      list.Items.AddRange(conflicts.Select(conflict => (object) (conflict.Description ?? string.Empty)).ToArray());
      var replace = new Button {Text = "Replace", Dock = DockStyle.Bottom};
      replace.Click += (sender, args) =>
      {
        ReplaceAction?.Invoke();
        Close();
      };
      Controls.Add(list);
      Controls.Add(replace);
    }

    public Action ReplaceAction { get; set; }
  }
}
