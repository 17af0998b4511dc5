using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Collections.Viewable;
using JetBrains.Platform.VisualStudio.Protocol.Common.ParameterInfo;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Platform.VisualStudio.Protocol.Frontend;
using JetBrains.Rd.Reflection;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace VisualStudioProtocol.Tests
{
  [TestFixture]
  public class ModelBindingTests
  {
    /// <summary>
    /// Each process makes the parameter info extension with its protocol shell; the extensions meet, and what the
    /// IDE's side sets, the backend sees.
    /// </summary>
    [Test]
    public void ExtensionPropertyCrossesToTheOtherProcess()
    {
      using (var ends = new ShellEnds())
      {
        var frontend = new ParameterInfoInterop(ends.Lifetime, ends.Frontend);
        var backend = new ParameterInfoInterop(ends.Lifetime, ends.Backend);
        ShellEnds.WaitFor(() => frontend.Connected.Value && backend.Connected.Value, "the extensions did not meet");

        frontend.IsActive.Value = true;
        ShellEnds.WaitFor(() => backend.IsActive.Value, "the value did not reach the backend");
      }
    }

    /// <summary>
    /// The backend's container resolves an interface of the IDE's components as a proxy bound to the protocol (what
    /// PublishComponentsFromOtherProcess hands the container); its calls, synchronous and asynchronous, reach the
    /// IDE's implementation, and the implementation's signal reaches the proxy.
    /// </summary>
    [Test]
    public void ProxyOfTheOtherProcessCallsItsImplementation()
    {
      using (var ends = new ShellEnds())
      {
        var implementation = new FrontendLanguages();
        ends.Frontend.InitBind(implementation, ends.Lifetime);

        var container = new ComponentContainer(ends.Lifetime, "backend");
        container.Register(ends.Backend);
        var publisher = new PublishComponentsFromOtherProcess<FrontendShellComponentInterfaceAttribute>(ends.Lifetime, Logger.GetLogger("test"), null);
        var resolver = publisher.TryCreateValueResolver(ends.Lifetime, new AssemblyCatalogSet(typeof(IVsLanguagesBackToFrontInterop)), container);
        Assert.That(resolver.Resolve(new ResolveRequest(typeof(LanguagePreferences)), default(ValueResolveFlags), null), Is.Null);
        var proxy = (IVsLanguagesBackToFrontInterop) resolver.Resolve(new ResolveRequest(typeof(IVsLanguagesBackToFrontInterop)), default(ValueResolveFlags), null).GetValue();
        Assert.That(publisher.CreatedComponents, Does.Contain(proxy));
        ShellEnds.WaitFor(() => implementation.Connected.Value, "the proxy did not meet the implementation");

        var csharp = Guid.NewGuid();
        Assert.That(proxy.GetLangPreferences(csharp).TabSize, Is.EqualTo(4));
        var many = proxy.TryGetLangPreferencesAsync(new[] {csharp, Guid.Empty});
        Assert.That(many.Wait(ShellEnds.Timeout), Is.True);
        Assert.That(many.Result.Select(preferences => preferences.LangGuid), Is.EqualTo(new[] {csharp, Guid.Empty}));

        var changes = new List<bool>();
        proxy.UserPreferencesChanged.Advise(ends.Lifetime, changes.Add);
        implementation.UserPreferencesChanged.Fire(true);
        ShellEnds.WaitFor(() => changes.Count == 1, "the signal did not reach the proxy");
      }
    }

    /// <summary>The IDE's implementation of the languages interface, as its host would bind it.</summary>
    private sealed class FrontendLanguages : RdExtReflectionBindableBase, IVsLanguagesBackToFrontInterop
    {
      public ISignal<bool> UserPreferencesChanged { get; }

      public LanguagePreferences GetLangPreferences(Guid langServiceGuid) => new LanguagePreferences(langServiceGuid) {TabSize = 4};

      public Task<LanguagePreferences[]> TryGetLangPreferencesAsync(Guid[] langServiceGuids) =>
        Task.Run(() => langServiceGuids.Select(GetLangPreferences).ToArray());

      public void SetLangPreferences(LanguagePreferences langPreferences)
      {
      }

      public Task<bool> UseTypeScriptLanguageServiceAsync() => Task.FromResult(false);
    }

    /// <summary>The host's catalog of the parts: the types of one assembly.</summary>
    private sealed class AssemblyCatalogSet : IPartCatalogSet
    {
      public AssemblyCatalogSet(Type typeInAssembly)
      {
        Catalog = new PartCatalog(typeInAssembly.Assembly.GetTypes());
      }

      public PartCatalog Catalog { get; }
    }
  }
}
