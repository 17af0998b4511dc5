// Stand-in for the platform's tree model of sections, each a model under a title.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.MelbeTra.Feature.Services.Tree.SectionsManagement
{
  public class TreeSectionModel : TreeModel
  {
    public IList<TreeSection> Sections { get; set; } = new List<TreeSection>();

    /// <summary>The roots of each section's model, section after section.</summary>
    /// <summary>Fires when the model asks its views to show it again.</summary>
    public event System.EventHandler Updated;

    public void Update() => Updated?.Invoke(this, System.EventArgs.Empty);

    public override IEnumerable<JetBrains.TreeModels.TreeModelNode> Roots => Sections.SelectMany(section => section.Model.Roots);
  }
}
