// Stand-in for the language engine's host of the bulb menu (an engine's menu, not rebuilt): a menu shown is kept with its
// items and caption (no window here), the last one first; choosing an item runs it.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Controls.BulbMenu.Items;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Intentions.Bulbs
{
  [SolutionComponent]
  public class BulbMenuComponent
  {
    /// <summary>The items of each menu shown, the last one first, with its caption.</summary>
    public IList<KeyValuePair<WindowlessControlAutomation, IList<BulbMenuItem>>> ShownMenus { get; } =
      new List<KeyValuePair<WindowlessControlAutomation, IList<BulbMenuItem>>>();

    public void ShowBulbMenu(IEnumerable<BulbMenuItem> items, PopupWindowContextSource windowContext, WindowlessControlAutomation caption) =>
      ShownMenus.Insert(0, new KeyValuePair<WindowlessControlAutomation, IList<BulbMenuItem>>(caption, items.ToList()));

    public void Choose(BulbMenuItem item) => item.Executable.Execute();
  }
}
