/*
 * Starts the IDE shell with the debugger components of the Visual Studio 2019 zone and checks that
 * the evaluator takes the asynchronous children builder. It then checks that one range of a
 * value's children is fetched through Visual Studio's asynchronous provider, asking for that range
 * alone. A second test calls the builder directly on a value with no children. Both tests keep the
 * dispatcher running while their task is incomplete, for at most 30 seconds, before checking it.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.SinceVs16.Zones;
using JetBrains.PsiFeatures.VisualStudio.Debugger;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.PsiFeatures.VisualStudio.SinceVs16.Debugger;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.VsIntegration.Util;
using JetBrains.VsIntegration.Zones;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Tests
{
  /// <summary>Visual Studio 2019 and later with its text controls and debugger, as the host's environment.</summary>
  public interface IVisualStudio2019Zone : IZone, IRequire<ISinceVs16FrontEnvZone>, IRequire<PsiFeaturesImplZone>,
    IRequire<IVsTextControlsZone>, IRequire<IRdFrameworkZone>, IRequire<IVsDebuggerZone>,
    IRequire<IDE.Debugger.IDebuggerZone>, IRequire<MelbeTra.Feature.Services.Navigation.NavigationZone>,
    IRequire<Platform.VisualStudio.SinceVs10.Zones.ISinceVs10FrontEnvZone>
  {
  }

  [TestFixture]
  public class DebugChildrenBuilderTests
  {
    /// <summary>The shell of the IDE in Visual Studio 2019, as its container makes it: the debugger's components of 037
    /// take the asynchronous children builder of this part.</summary>
    [Test]
    public void ARangeOfAValueFetchesItsChildrenThroughVisualStudiosAsynchronousProvider()
    {
      using var lifetime = new LifetimeDefinition();
      var locks = new ShellLocks();
      // Each run copies the assemblies into its own temporary folder, so the catalog is built from
      // just these assemblies. The folder is deleted when the lifetime terminates.
      var folder = Path.Combine(Path.GetTempPath(), "026-shell-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      lifetime.Lifetime.OnTermination(() => Directory.Delete(folder, true));
      foreach (var type in new[] {typeof(SinceVs16AsyncDebugChildrenBuilder), typeof(SyncEvaluator), typeof(VsDebuggerSettings), typeof(JustVs10.Debugger.VsDebuggerInternalWrapperJustVs10)})
        File.Copy(type.Assembly.Location, Path.Combine(folder, Path.GetFileName(type.Assembly.Location)));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IVisualStudio2019Zone));
      var container = new ComponentContainer(lifetime.Lifetime, "Shell").RegisterCatalog<ShellComponentAttribute>(new ShellPartCatalogSet(catalog))
        .Register(locks).Register(new SettingsStore()).Register(new RawVsServiceProvider(new ServiceProvider()))
        .Register(new RdShell(new LocalProtocolStub(locks), new IRdConfigurator[0]));
      Shell.Start(container);
      Assert.That(Shell.Instance.GetComponent<SyncEvaluator>().ChildrenBuilder, Is.InstanceOf<SinceVs16AsyncDebugChildrenBuilder>());

      // 250 children. The checks below expect the third child of the built property to cover
      // indices 200 to 249.
      var items = new Value(250);
      var settings = Shell.Instance.GetComponent<SettingsStore>().BindToContextTransient(ContextRange.ApplicationWide);
      // Not disposed: disposing releases Visual Studio's COM objects, which managed stand-ins aren't.
      var property = DebugProperty2.CreateFromProperty(items, null, null, null, true, settings);
      property.BuildChildren();
      var last = (DebugEnumerableProperty) property.GetChildren()[2];
      // Only this range's children are built. The single request the value records, (200, 50),
      // shows that the earlier ranges were not fetched.
      var built = last.BuildChildrenAsync(lifetime.Lifetime);
      // A status other than RanToCompletion fails the next check, with the task's exception as its
      // message.
      JetDispatcher.Run(() => !built.IsCompleted, TimeSpan.FromSeconds(30));

      Assert.That(built.Status, Is.EqualTo(System.Threading.Tasks.TaskStatus.RanToCompletion), built.Exception?.ToString());
      Assert.That(items.Requests, Is.EqualTo(new[] {(200u, 50u)}));
      Assert.That(last.GetChildren().Cast<DebugProperty2>().Select(child => child.GetName()), Is.EqualTo(Enumerable.Range(200, 50).Select(i => $"[{i}]")));
    }

    /// <summary>The host asks Visual Studio for the count of a value's children and the last of them: a value with none
    /// counts 0.</summary>
    [Test]
    public void AValueWithNoChildrenCountsNone()
    {
      using var lifetime = new LifetimeDefinition();
      // Called on a builder made directly, outside the shell. Item1 of the result is the count.
      var counted = new SinceVs16AsyncDebugChildrenBuilder(new ShellLocks()).CountChildrenAndGetLastAsync(lifetime.Lifetime,
        DebugPropertyOrStackFrame.CreateAsProperty(new Value(0)));
      JetDispatcher.Run(() => !counted.IsCompleted, TimeSpan.FromSeconds(30));

      Assert.That(counted.Status, Is.EqualTo(System.Threading.Tasks.TaskStatus.RanToCompletion), counted.Exception?.ToString());
      Assert.That(counted.Result.Item1, Is.Zero);
    }

    private sealed class ServiceProvider : IServiceProvider
    {
      /// <summary>
      /// Every service lookup returns null.
      /// </summary>
      public object GetService(Type serviceType) => null;
    }
  }
}
