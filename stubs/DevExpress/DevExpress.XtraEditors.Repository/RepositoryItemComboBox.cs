// Stand-in for DevExpress's description of a drop-down list editor of a cell (not served): its items, its buttons and
// how it opens.
using System.Collections.Generic;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
  public class RepositoryItemComboBox : RepositoryItem
  {
    public List<object> Items { get; } = new List<object>();

    public List<EditorButton> Buttons { get; } = new List<EditorButton>();

    public bool ImmediatePopup { get; set; }

    public bool HotTrackItems { get; set; }

    public TextEditStyles TextEditStyle { get; set; }
  }
}
