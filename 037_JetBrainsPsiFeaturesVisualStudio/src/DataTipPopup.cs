using System.Windows.Controls.Primitives;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  /// <summary>
  /// The popup of a data tip. It closes when it loses the focus, except while something that it opened (a context menu)
  /// asks it to stay open: each such request is counted, and the popup closes on focus loss again once all are released.
  /// </summary>
  public class DataTipPopup : Popup
  {
    private int myStayOpenCount;

    public void IncrementStayOpen()
    {
      myStayOpenCount++;
      StaysOpen = true;
    }

    public void DecrementStayOpen()
    {
      if (myStayOpenCount > 0 && --myStayOpenCount == 0)
        StaysOpen = false;
    }
  }
}
