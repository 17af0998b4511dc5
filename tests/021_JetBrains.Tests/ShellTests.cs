/*
 * Each test starts a Visual Studio 2019 shell container over a mocked IServiceProvider and
 * resolves one of its components: the service provider resolver, the file change wrapper or the
 * settings switch handlers. The provider's setups are made before the component is resolved and
 * then used. The resolver test shows the feature service factory coming from the MEF component
 * model rather than the provider; the file change test shows the wrapper using the asynchronous
 * interface when the service object has it and the synchronous one otherwise.
 */
using System;
using System.Linq;
using System.Threading;
using JetBrains.Application.PerformanceGuide;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell;
using JetBrains.Platform.VisualStudio.SinceVs14.Shell.PerformanceGuide;
using JetBrains.Platform.VisualStudio.SinceVs15.Shell;
using JetBrains.Platform.VisualStudio.SinceVs15.Shell.PerformanceGuide;
using JetBrains.Util;
using JetBrains.Util.DevEnv;
using JetBrains.VsIntegration.Interop;
using JetBrains.VsIntegration.Shell;
using JetBrains.VsIntegration.Util;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Utilities;
using Moq;
using NUnit.Framework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class ShellTests
  {
    /// <summary>
    /// NUnit runs all tests of a fixture on one instance by default, so setups made on this mock in
    /// one test remain for the tests after it.
    /// </summary>
    private readonly Mock<IServiceProvider> myServices = new Mock<IServiceProvider>();

    /// <summary>
    /// The raw provider over the mock and two further mocks are registered into the shell as
    /// services.
    /// </summary>
    private VisualStudio2019 Start(Lifetime lifetime) =>
      new VisualStudio2019(lifetime, new RawVsServiceProvider(myServices.Object), Mock.Of<IVsToolsOptionsMonitorInterop>(),
        Mock.Of<IVsEnvironmentInformation>());

    /// <summary>The feature service factory that this part exposes comes from Visual Studio's MEF; other services from its
    /// service provider.</summary>
    [Test]
    public void TheFeatureServiceFactoryIsTakenFromVisualStudiosMef()
    {
      using var lifetime = new LifetimeDefinition();
      var factory = Mock.Of<IFeatureServiceFactory>();
      var shell = Mock.Of<IVsShell>();
      // The component model mock returns the factory from GetService, while the provider itself
      // returns null for that type, so the factory can only come through MEF.
      myServices.Setup(services => services.GetService(typeof(SComponentModel))).Returns(Mock.Of<IComponentModel>(mef => mef.GetService<IFeatureServiceFactory>() == factory));
      myServices.Setup(services => services.GetService(typeof(IFeatureServiceFactory))).Returns(null);
      myServices.Setup(services => services.GetService(typeof(IVsShell))).Returns(shell);

      var resolver = Start(lifetime.Lifetime).Shell.GetComponents<VsServiceProviderResolver>().Single();

      // SameAs shows the very object from the component model is passed on.
      Assert.That(resolver.TryGetService(typeof(IFeatureServiceFactory)), Is.SameAs(factory));
      Assert.That(resolver.TryGetService(typeof(IVsShell)), Is.SameAs(shell));
    }

    /// <summary>Visual Studio 2019's asynchronous file change service is asked to ignore files and folders and to tell a
    /// file's changes, which reach the action; without it, the older service is asked.</summary>
    [Test]
    public void FileChangesGoThroughVisualStudiosAsynchronousService()
    {
      using var lifetime = new LifetimeDefinition();
      var service = new Mock<IVsFileChangeEx>();
      // As adds the async interface to the same mock object; it has to precede the first read of
      // Object, which happens on the next line.
      var asyncService = service.As<IVsAsyncFileChangeEx>();
      myServices.Setup(services => services.GetService(typeof(SVsFileChangeEx))).Returns(service.Object);
      var wrapper = Start(lifetime.Lifetime).Shell.GetComponents<VsFileChangeWrapper15>().Single();
      var file = FileSystemPath.Parse("/work/App/App.csproj");
      IVsFreeThreadedFileChangeEvents2 events = null;
      // The setup matches only this path, the Time and Size flags and CancellationToken.None; the
      // callback keeps the sink the wrapper passes, and 42 is returned as the cookie.
      asyncService.Setup(s => s.AdviseFileChangeAsync(file.FullPath, _VSFILECHANGEFLAGS.VSFILECHG_Time | _VSFILECHANGEFLAGS.VSFILECHG_Size, It.IsAny<IVsFreeThreadedFileChangeEvents2>(), CancellationToken.None))
        .Callback<string, _VSFILECHANGEFLAGS, IVsFreeThreadedFileChangeEvents2, CancellationToken>((_, __, sink, ___) => events = sink).ReturnsAsync(42u);
      var changes = 0;

      // Result blocks until the call completes; the wrapper must return the cookie the service
      // gave.
      Assert.That(wrapper.AdviseFileChangeAsync(file, VsFileChangeFlags.Time | VsFileChangeFlags.Size, () => changes++).Result, Is.EqualTo(42u));
      // One file change is reported, then a directory change; only the file change reaches the
      // action, so the count ends at 1.
      events.FilesChanged(1, new[] {file.FullPath}, new[] {2u});
      events.DirectoryChanged("/work/App");
      Assert.That(changes, Is.EqualTo(1));
      // The file's directory is /work/App, the path the service is expected to get.
      wrapper.IgnoreDirAsync(file.Directory, true).Wait();
      asyncService.Verify(s => s.IgnoreDirAsync("/work/App", true, CancellationToken.None));

      // This mock has only the synchronous interface, so the wrapper must fall back to the older
      // calls.
      var older = new Mock<IVsFileChangeEx>();
      // The new setup replaces the earlier one, and a new container is started so its wrapper
      // reads the service again.
      myServices.Setup(services => services.GetService(typeof(SVsFileChangeEx))).Returns(older.Object);
      Start(lifetime.Lifetime).Shell.GetComponents<VsFileChangeWrapper15>().Single().IgnoreFileAsync(file, true).Wait();
      // The synchronous call takes cookie 0, the path and an int flag, 1 for ignore being true.
      older.Verify(s => s.IgnoreFile(0, file.FullPath, 1));
    }

    /// <summary>The performance guide switches Visual Studio 2019 to start with an empty environment, with the texts of
    /// the setting's options, and Visual Studio asks to be restarted.</summary>
    [Test]
    public void ThePerformanceGuideStartsVisualStudioWithAnEmptyEnvironment()
    {
      using var lifetime = new LifetimeDefinition();
      var handlers = Start(lifetime.Lifetime).Shell.GetComponents<VsSettingsSwitchHandlers15>().Single();

      // Single requires exactly one handler, and the cast requires it to be an option switch
      // handler.
      var environment = (VsSwitchHandlerFactory14.VsOptionSwitchHandler) handlers.Handlers.Single();

      Assert.That(environment.VsPropertyName, Is.EqualTo("Microsoft.VisualStudio.IDE.OnEnvironmentStartup_Dev16"));
      Assert.That(environment.OptionText(environment.Option), Is.EqualTo("Open empty environment"));
      // Known option values map to their texts; a value outside them, as 12 on the next line,
      // gives "Unknown value: " followed by the number.
      Assert.That(environment.OptionText(13), Is.EqualTo("Open Start window"));
      Assert.That(environment.OptionText(12), Is.EqualTo("Unknown value: 12"));
      Assert.That(environment.ShowRelaunchPrompt, Is.True);
    }
  }
}
