// Stand-in for the platform's container of a paged list: the paged control shows the current page of the source, and
// the buttons under it go to the previous and the next page; the page is shown again when the source's item count, its
// filter text or the page size changes.
using System;
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Wpf.Controls.Paging.Impl
{
  public class PagedContainer : DockPanel
  {
    private readonly PagedControl myControl;
    private readonly IPagedSource mySource;
    private readonly TextBlock myPageText;
    private int myPage;

    public PagedContainer(Lifetime lifetime, PagedControl control, IPagedSource source, IShellLocks locks, Brush foreground,
      Brush background)
    {
      myControl = control;
      mySource = source;
      Background = background;
      var previous = new Button {Content = "<", Foreground = foreground};
      var next = new Button {Content = ">", Foreground = foreground};
      myPageText = new TextBlock {Foreground = foreground};
      var buttons = new StackPanel {Orientation = Orientation.Horizontal};
      buttons.Children.Add(previous);
      buttons.Children.Add(myPageText);
      buttons.Children.Add(next);
      SetDock(buttons, Dock.Bottom);
      Children.Add(buttons);
      Children.Add(control);

      previous.Click += (sender, args) => ShowPage(myPage - 1);
      next.Click += (sender, args) => ShowPage(myPage + 1);
      source.ItemCount.Change.Advise(lifetime, () => locks.ExecuteOrQueue(lifetime, "PagedContainer.ItemCount", () => ShowPage(myPage)));
      source.FilterText.Change.Advise(lifetime, () => locks.ExecuteOrQueue(lifetime, "PagedContainer.FilterText", () => ShowPage(0)));
      control.DesiredPageSize.Change.Advise(lifetime, () => locks.ExecuteOrQueue(lifetime, "PagedContainer.PageSize", () => ShowPage(0)));
      ShowPage(0);
    }

    private void ShowPage(int page)
    {
      var size = Math.Max(1, myControl.DesiredPageSize.Value);
      var count = mySource.ItemCount.Value;
      var pages = Math.Max(1, (count + size - 1) / size);
      myPage = Math.Max(0, Math.Min(page, pages - 1));
      var start = Math.Min(myPage * size, count);
      myControl.Update(mySource.GetItemsRange(start, Math.Min(start + size, count)));
      myPageText.Text = $" {myPage + 1} / {pages} ";
    }
  }
}
