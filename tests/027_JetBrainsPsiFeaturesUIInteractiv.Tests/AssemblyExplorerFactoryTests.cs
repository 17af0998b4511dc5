/*
 * Checks that AssemblyExplorerFactoryInteractive.Create picks the panel and control from the
 * descriptor's concrete type. An AssemblyExplorerDescriptorNew yields an AssemblyExplorerPanelNew2
 * that is also the control. An AssemblyExplorerDescriptor yields an AssemblyExplorerPanelNew held
 * by an EitherControl. Any other descriptor throws ArgumentOutOfRangeException. Both explorers
 * share one lifetime, and terminating it empties the EitherControl.
 */
using System;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.ExternalSources.AssemblyExplorer;
using JetBrains.MelbeTra.ExternalSources.AssemblyExplorer.Content;
using JetBrains.MelbeTra.ExternalSources.AssemblyExplorer.Content.New;
using JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.AssemblyExplorer;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class AssemblyExplorerFactoryTests
  {
    /// <summary>
    /// Supplies a new ShellLocks to the factory through IUIApplication.
    /// </summary>
    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
    }

    /// <summary>
    /// A descriptor of neither kind the factory handles; its Solution is null.
    /// </summary>
    private sealed class OtherDescriptor : IAssemblyExplorerDescriptor
    {
      public JetBrains.ProjectModel.ISolution Solution => null;
    }

    [Test]
    public void TheExplorersPanelAndControlFollowItsDescriptorsKind()
    {
      var lifetime = new LifetimeDefinition();
      // The first two arguments are null; only the UI application and the change manager are
      // given.
      var factory = new AssemblyExplorerFactoryInteractive(null, null, new UIApplication(), new JetBrains.Application.changes.ChangeManager());

      // The newer tree's panel is its own control.
      var newer = factory.Create(lifetime.Lifetime, new AssemblyExplorerDescriptorNew(null));
      Assert.That(newer.Panel, Is.InstanceOf<AssemblyExplorerPanelNew2>());
      Assert.That(newer.Control, Is.SameAs(newer.Panel));

      // The older tree's panel is shown in a control that holds it while the explorer lives.
      var older = factory.Create(lifetime.Lifetime, new AssemblyExplorerDescriptor(null));
      Assert.That(older.Panel, Is.InstanceOf<AssemblyExplorerPanelNew>());
      Assert.That(((EitherControl) older.Control).Control, Is.SameAs(older.Panel));

      // The descriptor is refused while the lifetime is still alive, so the refusal does not
      // depend on termination.
      Assert.Throws<ArgumentOutOfRangeException>(() => factory.Create(lifetime.Lifetime, new OtherDescriptor()));
      lifetime.Terminate();
      // Terminating the lifetime passed to Create clears the wrapper's Control, so the older panel
      // is no longer held.
      Assert.That(((EitherControl) older.Control).Control, Is.Null);
    }
  }
}
