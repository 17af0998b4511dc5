// Stand-in for the platform's control that shows one page of a paged list: the number of items it wants on a page, and
// the page's items given to it (a control of its own shows them; this one wants ten and shows none).
using System.Collections.Generic;
using System.Windows.Controls;
using JetBrains.DataFlow;

namespace JetBrains.UI.Wpf.Controls.Paging
{
  public class PagedControl : UserControl
  {
    public virtual IProperty<int> DesiredPageSize { get; } = new Property<int>("PagedControl.DesiredPageSize", 10);

    public virtual void Update(IEnumerable<object> range)
    {
    }
  }
}
