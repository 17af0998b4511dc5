using System.Runtime.Serialization;
using JetBrains.Common.Util.ViewModel.Sorting;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface
{
  /// <summary>
  /// A column of the coverage tree as it is kept with the snapshot: its width and whether it sorts the tree.
  /// </summary>
  [DataContract]
  public class ColumnState
  {
    [DataMember]
    public string ColumnName { get; set; }

    [DataMember]
    public double Width { get; set; }

    [DataMember]
    public SortOrder SortOrder { get; set; }
  }
}
