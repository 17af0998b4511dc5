// Stand-in for the platform's section of an occurrence browser: the occurrences of the results, as a model of one node
// each.
using System.Collections.Generic;
using JetBrains.Application.UI.TreeModels;
using JetBrains.MelbeTra.Feature.Services.Occurrences;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class OccurrenceSection
  {
    public OccurrenceSection(ICollection<IOccurrence> occurrences)
    {
      Occurrences = occurrences;
      var model = new TreeSimpleModel();
      foreach (var occurrence in occurrences)
        model.Insert(null, occurrence);
      Model = model;
    }

    public ICollection<IOccurrence> Occurrences { get; }

    public TreeModel Model { get; }
  }
}
