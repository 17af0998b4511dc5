using System;
using System.Collections;
using System.Linq;
using System.Windows;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.UI.Menu;
using JetBrains.Platform.VisualStudio.SinceVs16.Shell.Actions;
using JetBrains.Threading;
using JetBrains.UI.StdApplicationUI;
using JetBrains.VsIntegration.Shell.ActionManagement;
using JetBrains.VsIntegration.Shell.Actions.Revised;
using JetBrains.VsIntegration.Shell.EnvDte;
using Microsoft.VisualStudio.CommandBars;
using Moq;
using NUnit.Framework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class MainMenuTests
  {
    private static readonly Guid ourPackageCommands = new Guid("8a1c7c8e-0c5e-4a53-9a55-d0b1ec7f6a10");
    private static readonly Guid ourShellCommands = new Guid("d309f791-903f-11d0-9efc-00a0c911004f");

    /// <summary>Once the shell is up, the main menu's fixes look for the product's menu among Visual Studio's command bars:
    /// found in the Extensions menu, Alt+R is made to open it; found at the main menu bar's top level, as before, the
    /// fix of Visual Studio 2019 and later is not applied.</summary>
    [Test]
    public void AltRIsCaughtWhenTheMenuSitsInTheExtensionsMenu()
    {
      Assert.That(Fixes(inExtensions: true).IsAltRFixApplicable.Value, Is.True);
      Assert.That(Fixes(inExtensions: false).IsAltRFixApplicable.Value, Is.False);
    }

    private static VsMelbeTraMainMenuFixesSinceVs16 Fixes(bool inExtensions)
    {
      var lifetime = new LifetimeDefinition();
      var dte = new Mock<IEnvDteWrapper>();
      var melbetra = Popup(dte, ourPackageCommands, 0x100, 7);
      var extensions = Popup(dte, ourShellCommands, 145, 3, inExtensions ? new[] {melbetra} : new CommandBarPopup[0]);
      var menuBar = Mock.Of<CommandBar>(bar => bar.Controls == Controls(inExtensions ? new[] {extensions} : new[] {melbetra, extensions}));
      dte.Setup(d => d.CommandBars).Returns(Mock.Of<CommandBars>(bars => bars["MenuBar"] == menuBar));
      var defs = new ActionDefs();
      defs.GetActionDef(typeof(VsMelbeTraMenu));
      var mapping = new VsCommandIdMapping();
      mapping.Add("VsMelbeTraMenu", ourPackageCommands, 0x100);
      var actionManager = Mock.Of<IVsActionManager>(m => m.Defs == defs && m.VsCommandIdMapping == mapping);
      var mainWindow = Mock.Of<IWpfMainWindow>(w => w.MainWpfWindow == new Property<Window>(lifetime.Lifetime, "MainWpfWindow"));

      var fixes = new VisualStudio2019(lifetime.Lifetime, dte.Object, actionManager, mainWindow).Shell
        .GetComponents<VsMelbeTraMainMenuFixesSinceVs16>().Single();
      JetDispatcher.Run(() => !fixes.IsAltRFixApplicable.Value, TimeSpan.FromMilliseconds(500));
      lifetime.Terminate();
      return fixes;
    }

    private static CommandBarPopup Popup(Mock<IEnvDteWrapper> dte, Guid commandSet, int id, int instanceId, params CommandBarPopup[] children)
    {
      var popup = Mock.Of<CommandBarPopup>(p => p.InstanceId == instanceId && p.Controls == Controls(children));
      var guid = commandSet.ToString("B");
      dte.Setup(d => d.CommandInfo(popup, out guid, out id));
      return popup;
    }

    private static CommandBarControls Controls(params CommandBarPopup[] popups)
    {
      var controls = new Mock<CommandBarControls>();
      controls.Setup(c => c.GetEnumerator()).Returns(() => popups.GetEnumerator());
      return controls.Object;
    }
  }
}
