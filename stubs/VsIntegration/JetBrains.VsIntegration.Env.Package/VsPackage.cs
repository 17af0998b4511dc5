// Stand-in for the IDE integration's base class of its Visual Studio package (a host part, not rebuilt): its lifetime,
// its site (Visual Studio's service provider), the services it answers for itself and asks the site for, and its
// disposal.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace JetBrains.VsIntegration.Env.Package
{
  [ComVisible(true)]
  public abstract class VsPackage : IDisposable
  {
    private readonly LifetimeDefinition myLifetimeDefinition = new LifetimeDefinition();
    private readonly CancellationTokenSource myDisposal = new CancellationTokenSource();

    public Lifetime PackageLifetime => myLifetimeDefinition.Lifetime;

    public IProperty<IServiceProvider> Site { get; } = new Property<IServiceProvider>("VsPackage.Site", null);

    public CancellationToken DisposalToken => myDisposal.Token;

    protected void SetSiteInternal(IServiceProvider site) => Site.SetValue(site);

    /// <summary>A service that the package is itself (one of its interfaces).</summary>
    protected bool IsPackageLocalService(Type serviceType) => serviceType.IsInterface && serviceType.IsInstanceOfType(this);

    /// <summary>The package for its own interfaces, else the site's service of that type's guid; null without one.</summary>
    public object GetService(Type serviceType)
    {
      if (IsPackageLocalService(serviceType))
        return this;
      var site = Site.Value;
      if (site == null)
        return null;
      var service = serviceType.GUID;
      var unknown = typeof(object).GUID;
      if (site.QueryService(ref service, ref unknown, out var pointer) != 0 || pointer == IntPtr.Zero)
        return null;
      try
      {
        return Marshal.GetObjectForIUnknown(pointer);
      }
      finally
      {
        Marshal.Release(pointer);
      }
    }

    public void Dispose() => Dispose(true);

    protected virtual void Dispose(bool disposing)
    {
      myDisposal.Cancel();
      myLifetimeDefinition.Terminate();
    }
  }
}
