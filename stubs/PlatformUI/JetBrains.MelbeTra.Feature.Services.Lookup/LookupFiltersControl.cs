// Stand-in for the completion engine's bar of a lookup's filters (a WinForms control the host draws): the filters shown,
// and the handler told of the filters turned on.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Filters;

namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public class LookupFiltersControl : Control
  {
    public IList<ICompletionListFilter> Filters { get; set; } = new List<ICompletionListFilter>();

    public Action<IList<ICompletionListFilter>> ActiveFiltersChanged { get; set; } = _ => { };

    /// <summary>Draws the filters again.</summary>
    public void InvalidateFilters() => Invalidate();
  }
}
