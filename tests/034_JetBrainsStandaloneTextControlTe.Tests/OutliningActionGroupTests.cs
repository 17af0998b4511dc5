/*
 * Checks that the outlining action group, looked up by its type among the action definitions, has
 * exactly six child actions with these ids, in this menu order.
 */
using System.Linq;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Standalone.TextControl.TextControl.Actions;
using NUnit.Framework;

namespace JetBrains.Standalone.TextControl.TextControl.Tests
{
  public class OutliningActionGroupTests
  {
    [Test]
    public void TheOutliningGroupListsItsSixEntriesInMenuOrder()
    {
      var group = (ActionDefs.ActionGroupDef) new ActionDefs().GetActionDef(typeof(OutliningActionGroup));

      // Is.EqualTo compares the sequences element by element, so both count and order must match.
      Assert.That(group.RawChildren.Cast<ActionDefs.ActionDef>().Select(entry => entry.ActionId), Is.EqualTo(new[]
      {
        "CollapseToDefinitionsActionHandler", "ToggleOutliningExpansionActionHandler", "ToggleAllOutliningActionHandler",
        "StopOutliningActionHandler", "StopHidingCurrentActionHandler", "StartAutomaticOutliningActionHandler"
      }));
    }
  }
}
