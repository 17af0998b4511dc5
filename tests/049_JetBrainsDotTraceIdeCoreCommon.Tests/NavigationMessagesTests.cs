using System.Collections.Generic;
using JetBrains.Application.StdApplicationUI.StatusBars;
using NUnit.Framework;

namespace JetBrains.DotTrace.Ide.Core.Common.Tests
{
  [TestFixture]
  public class NavigationMessagesTests
  {
    /// <summary>The IDE's status bar: the text it shows, and whether that stands out.</summary>
    private sealed class StatusBar : IStatusBar
    {
      public readonly List<string> Shown = new List<string>();
      public bool Important;

      public void ClearText() => Shown.Clear();

      public void SetText(string text, bool important)
      {
        Shown.Add(text);
        Important = important;
      }
    }

    [Test]
    public void EachMessageReplacesTheStatusBarText()
    {
      var statusBar = new StatusBar();
      NavigationMessages.ShowNoSourceFound(statusBar);
      NavigationMessages.ShowMultipleDestinations(statusBar);

      Assert.That(statusBar.Shown, Is.EqualTo(new[] {"More than one destination found in source code"}));
      Assert.That(statusBar.Important, Is.True);
      // Without the popup service, as callers may pass it, an error is not shown.
      Assert.DoesNotThrow(() => NavigationMessages.ShowErrorInPopup(null, "error"));
    }
  }
}
