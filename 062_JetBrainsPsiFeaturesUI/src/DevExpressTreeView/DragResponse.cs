/*
 * Holds the drag-and-drop effects allowed for dropping before, after or into a target node. Empty
 * allows none of the three.
 */
using System.Windows.Forms;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  public class DragResponse
  {
    public static readonly DragResponse Empty = new DragResponse
                                                  {
                                                    BeforeEffects = DragDropEffects.None, 
                                                    AfterEffects = DragDropEffects.None, 
                                                    IntoEffects = DragDropEffects.None
                                                  };

    public DragDropEffects BeforeEffects { get; set; }
    public DragDropEffects AfterEffects { get; set; }
    public DragDropEffects IntoEffects { get; set; }
  }
}
