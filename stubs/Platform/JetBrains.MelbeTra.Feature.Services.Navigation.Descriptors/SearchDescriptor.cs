// Stand-in for the product's descriptor of a search results browser: a live tree model's browser whose items are the
// search's results.
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors
{
  public abstract class SearchDescriptor : LiveTreeModelBrowserDescriptor
  {
    protected SearchDescriptor(ISolution solution) : base(solution)
    {
    }

    /// <summary>The results the browser lists, read under its lock.</summary>
    public abstract IEnumerable<object> BindableItems { get; }
  }
}
