// Stand-in for the platform's model of a go-to popup: its caption, the text typed, the state of its check box (e.g.
// whether libraries are searched too), its items and the one selected, the buttons of its toolbar, for the lifetime of
// the popup.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Controls.GotoByName
{
  public class GotoByNameModel
  {
    public GotoByNameModel(Lifetime lifetime)
    {
      CaptionText = new Property<string>(lifetime, "GotoByNameModel.CaptionText", "");
      IsCheckBoxChecked = new Property<bool>(lifetime, "GotoByNameModel.IsCheckBoxChecked");
      FilterText = new Property<string>(lifetime, "GotoByNameModel.FilterText", "");
      Items = new ListEvents<JetBrains.Application.UI.Controls.JetPopupMenu.Detail.JetPopupMenuItem>(lifetime, "GotoByNameModel.Items");
      SelectedIndex = new Property<int>(lifetime, "GotoByNameModel.SelectedIndex", -1);
      AutoselectFirstItem = new Property<bool>(lifetime, "GotoByNameModel.AutoselectFirstItem");
      ToolbarButtons = new ListEvents<JetBrains.Application.UI.Controls.JetPopupMenu.ToolbarItemInfo>(lifetime, "GotoByNameModel.ToolbarButtons");
    }

    public IProperty<string> FilterText { get; }

    public ListEvents<JetBrains.Application.UI.Controls.JetPopupMenu.Detail.JetPopupMenuItem> Items { get; }

    /// <summary>-1 for none.</summary>
    public IProperty<int> SelectedIndex { get; }

    public ListEvents<JetBrains.Application.UI.Controls.JetPopupMenu.ToolbarItemInfo> ToolbarButtons { get; }

    public IProperty<string> CaptionText { get; }

    public IProperty<bool> IsCheckBoxChecked { get; }

    /// <summary>Whether the first item is chosen as soon as the items are there.</summary>
    public IProperty<bool> AutoselectFirstItem { get; }
  }
}
