using System;
using System.Windows;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Environment.Components;
using JetBrains.Lifetimes;
using JetBrains.UI.Settings;
using NUnit.Framework;

namespace JetBrains.Standalone.TabWell.StdApplicationUI.Docking.Tests
{
  [TestFixture]
  public class LayoutSettingsManagerTests
  {
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();
    private ProductSettingsLocation mySettingsLocation;

    [SetUp]
    public void SetUp() => mySettingsLocation = new ProductSettingsLocation(new HostInfo("TabWellTest" + Guid.NewGuid().ToString("N"), "Test", 1, false));

    [TearDown]
    public void TearDown()
    {
      var folder = mySettingsLocation.GetUserSettingsNonRoamingDir(ApplicationHostDetails.All).Directory;
      if (folder.ExistsDirectory)
        System.IO.Directory.Delete(folder.FullPath, true);
      myLifetime.Terminate();
    }

    /// <summary>The manager as the shell's container makes it, on each start of the program.</summary>
    private LayoutSettingsManager Start() => new LayoutSettingsManager(myLifetime.Lifetime, mySettingsLocation);

    [Test]
    public void LayoutIsKeptForTheNextStart()
    {
      Assert.That(Start().GetLayout(), Is.Empty);

      var manager = Start();
      manager.SaveLayout("<Layout panes='2'/>");
      Assert.That(Start().GetLayout(), Is.EqualTo("<Layout panes='2'/>"));

      // Without its file the manager gives back the layout it last saved.
      var folder = mySettingsLocation.GetUserSettingsNonRoamingDir(ApplicationHostDetails.All);
      System.IO.Directory.Delete(folder.FullPath, true);
      Assert.That(manager.GetLayout(), Is.EqualTo("<Layout panes='2'/>"));
    }

    [Test]
    public void MainWindowStateAndPlacementAreKeptForTheNextStart()
    {
      Assert.That(Start().GetMainWindowState(), Is.EqualTo(WindowState.Normal));
      Start().SaveMainWindowState(WindowState.Maximized);
      Assert.That(Start().GetMainWindowState(), Is.EqualTo(WindowState.Maximized));

      var defaults = Start().GetMainWindowPosition();
      Assert.That(new[] {defaults.CenterLocation.Value.X, defaults.CenterLocation.Value.Y, defaults.Size.Width, defaults.Size.Height},
        Is.EqualTo(new[] {0, 0, 1024, 768}));

      Start().SaveMainWindowPosition(new OwnedDialogPosition(new PointRelativeToMainWindow {Value = new Vector(-20, 35.5)}, new Size(800, 600)));
      var position = Start().GetMainWindowPosition();
      Assert.That(new[] {position.CenterLocation.Value.X, position.CenterLocation.Value.Y, position.Size.Width, position.Size.Height},
        Is.EqualTo(new[] {-20, 35.5, 800, 600}));
    }
  }
}
