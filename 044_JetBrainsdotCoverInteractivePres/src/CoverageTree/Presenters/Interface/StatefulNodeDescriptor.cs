using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface
{
  /// <summary>
  /// A node of the coverage tree that is expanded or selected, kept by the path of its items from the root, so that it is
  /// found again when the snapshot is shown again.
  /// </summary>
  [DataContract]
  public class StatefulNodeDescriptor
  {
    public StatefulNodeDescriptor(IEnumerable<string> path, bool expanded, bool selected)
    {
      Path = path.ToList();
      Expanded = expanded;
      Selected = selected;
    }

    [DataMember]
    public IList<string> Path { get; private set; }

    [DataMember]
    public bool Expanded { get; private set; }

    [DataMember]
    public bool Selected { get; private set; }
  }
}
