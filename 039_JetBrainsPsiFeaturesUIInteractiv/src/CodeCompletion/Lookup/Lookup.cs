using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Filters;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Lookup;
using JetBrains.MelbeTra.Feature.Services.Lookup;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.PsiFeatures.UIInteractive.Core.CodeCompletion.Lookup
{
  /// <summary>
  /// A completion session shown in a lookup window: its text control and solution, its options, the filters turned on,
  /// whether the user moved the selection, and its end.
  /// </summary>
  public class Lookup : ILookup
  {
    private readonly ILookupWindow myWindow;

    public Lookup(ISolution solution, ITextControl textControl, LookupWindowOptions options, ILookupResolveContext lookupResolveContext,
      ILookupWindow window)
    {
      Solution = solution;
      TextControl = textControl;
      Options = options;
      LookupResolveContext = lookupResolveContext;
      myWindow = window;
    }

    public ISolution Solution { get; }
    public ITextControl TextControl { get; }
    public LookupWindowOptions Options { get; }
    public ILookupResolveContext LookupResolveContext { get; }
    public IList<ICompletionListFilter> ActiveFilters { get; set; } = new List<ICompletionListFilter>();

    /// <summary>True once the user moved the selection, which then stays where the user put it.</summary>
    public bool IsSelectionChangedManually { get; private set; }

    public bool IsClosed { get; private set; }

    /// <summary>Fires when the window's current item changes.</summary>
    public JetBrains.DataFlow.ISimpleSignal CurrentItemChanged { get; } = new JetBrains.DataFlow.SimpleSignal("Lookup.CurrentItemChanged");

    public void MarkManualSelectionChange() => IsSelectionChangedManually = true;

    public void NotifyCurrentItemChanged() => CurrentItemChanged.Fire();

    public LookupSelection GetSelection() => myWindow.GetSelection();

    public void Close() => IsClosed = true;
  }
}
