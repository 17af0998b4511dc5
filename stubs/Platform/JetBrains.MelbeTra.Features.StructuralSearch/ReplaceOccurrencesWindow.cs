// Stand-in for the structural replace's window of the frontend (the engine's UI, not rebuilt): the matches of its
// descriptor, and a Replace button that hands them on to the replace action and closes the window.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;

namespace JetBrains.MelbeTra.Features.StructuralSearch
{
  public class ReplaceOccurrencesWindow : Form
  {
    public ReplaceOccurrencesWindow(IShellLocks locks, IWindowBranding windowBranding, DocumentSettings documentSettings)
    {
      var replace = new Button {Text = "Replace", Dock = DockStyle.Bottom};
      replace.Click += (sender, args) =>
      {
        ReplaceAction?.Invoke(((StructuralReplaceSearchResultsBrowserDescriptor) DataContext).Results.ToList());
        Close();
      };
      Controls.Add(replace);
      AcceptButton = replace;
    }

    /// <summary>The descriptor of the matches.</summary>
    public object DataContext { get; set; }

    public Action<List<IStructuralMatchResult>> ReplaceAction { get; set; }
  }
}
