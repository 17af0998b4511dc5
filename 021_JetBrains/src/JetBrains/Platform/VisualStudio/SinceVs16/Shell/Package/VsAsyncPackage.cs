/*
 * Implements Visual Studio's asynchronous package contract on top of VsPackage. The shell calls
 * Initialize with an async service provider, which is kept in a data-flow property and used to
 * site the package on the UI thread. Services are registered through the IAsyncServiceContainer
 * methods as AsyncLazy factories in a lock-guarded collection. A registration may be promoted,
 * that is proffered to the shell for a revocation cookie; entries promoted before Initialize are
 * proffered once Initialize supplies the proffer service. Lookups answer the package itself,
 * package-local services and registered entries, and otherwise fall back to the stored async site.
 * Dispose ends the nested lifetime, joins every task from the package's JoinableTaskFactory, then
 * removes all registrations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Collections;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.VsIntegration.Env.Package;
using JetBrains.VsIntegration.Src.Env;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Threading;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using IAsyncServiceProvider = Microsoft.VisualStudio.Shell.IAsyncServiceProvider;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Shell.Package
{
  [PublicAPI, ComVisible (true)]
  public abstract class VsAsyncPackage : VsPackage,
    IAsyncLoadablePackageInitialize, Microsoft.VisualStudio.Shell.Interop.IAsyncServiceProvider,
    IAsyncServiceProvider2, IAsyncServiceProvider,
    IAsyncServiceContainer, IVsAsyncToolWindowFactoryProvider
  {
    /// <summary>
    /// Nested in PackageLifetime, so ending the package lifetime also ends this one; Dispose
    /// terminates it first.
    /// </summary>
    [NotNull] private readonly LifetimeDefinition myAsyncPackageLifetimeDefinition;
    private readonly Lifetime myAsyncPackageLifetime;
    
    /// <summary>
    /// Maps a service type to an AsyncLazy factory, the created instance, or a ProfferedService
    /// wrapper holding either; every read and write happens under a lock on this object.
    /// </summary>
    [NotNull] private readonly ServiceCollection<object> myAsyncServices;
    /// <summary>
    /// Assigned only in Initialize and only when the shell passes a non-null proffer service.
    /// </summary>
    [CanBeNull] private IProfferAsyncService myProfferAsyncService;

    /// <summary>
    /// Groups every task started through JoinableTaskFactory so Dispose can wait for them with
    /// JoinTillEmptyAsync.
    /// </summary>
    [NotNull] public readonly JoinableTaskCollection JoinableTaskCollection;
    [NotNull] public readonly JoinableTaskFactory JoinableTaskFactory;
    /// <summary>
    /// Null before Initialize and again after lifetime termination; while null, unregistered
    /// service types resolve to null instead of reaching the shell.
    /// </summary>
    [NotNull]
    private readonly DataFlow.IProperty<Microsoft.VisualStudio.Shell.Interop.IAsyncServiceProvider> myAsyncSite = 
      new DataFlow.Property<Microsoft.VisualStudio.Shell.Interop.IAsyncServiceProvider>("AsyncSite", null);
    
    protected VsAsyncPackage ()
    {
      VsPackageSdkStub.Logger.Info ("VS async package {0} loaded.", GetType ().FullName);
      myAsyncPackageLifetimeDefinition = PackageLifetime.CreateNested ();
      myAsyncPackageLifetime = myAsyncPackageLifetimeDefinition.Lifetime;
      
      JoinableTaskCollection = ThreadHelper.JoinableTaskContext.CreateCollection ();
      JoinableTaskCollection.DisplayName = GetType ().FullName;
      JoinableTaskFactory = ThreadHelper.JoinableTaskContext.CreateFactory (JoinableTaskCollection);

      myAsyncServices = new ServiceCollection<object> ();
      // Clearing the site on termination cuts off shell fallback for lookups that arrive during or
      // after disposal.
      myAsyncPackageLifetime.OnTermination (() => { myAsyncSite.SetValue (null); });
    }

    IVsTask IAsyncLoadablePackageInitialize.Initialize (Microsoft.VisualStudio.Shell.Interop.IAsyncServiceProvider asyncServiceProvider, 
      IProfferAsyncService profferAsyncService, IAsyncProgressCallback asyncProgressCallback)
    {
      VsPackageSdkStub.Logger.Trace ("Initializing VS async package {0}", GetType ().FullName);

      // Entries promoted before Initialize had no proffer service; they are proffered here under
      // the same lock AddService uses, so a concurrent registration is either seen in this loop or
      // sees the field already set.
      if (profferAsyncService != null)
      {
        lock (myAsyncServices)
        {
          myProfferAsyncService = profferAsyncService;
          foreach (var (type, service) in myAsyncServices)
          {
            if (service is VsPackageSdkStub.ProfferedService instateService)
            {
              var guid = type.GUID;
              // The cookie is kept so RemoveService can revoke the registration.
              instateService.Cookie = myProfferAsyncService.ProfferAsyncService (ref guid, this);
            }
          }
        }
      }
      
      // Site set-up runs as a joinable task at UI-thread background priority; the IVsTask lets the
      // shell await it, and its result is always null.
      return JoinableTaskFactory.RunAsyncAsVsTask<object> (VsTaskRunContext.UIThreadBackgroundPriority, async token =>
      {
        try
        {
          // Must come before the lookup below, because GetVsServiceAsync returns null while the
          // site is unset.
          myAsyncSite.SetValue (asyncServiceProvider);
          if (Site.Value == null)
          {
            // Passing false makes a failed query throw into the catch below, where it is logged
            // with its exception.
            var oleServiceProvider =
              await GetVsServiceAsync<IServiceProvider> (swallowExceptions: false);

            if (oleServiceProvider != null)
            {
              // Cancellation of the token surfaces here as an exception, which the catch logs
              // rather than propagates.
              await JoinableTaskFactory.SwitchToMainThreadAsync (token);
              SetSiteInternal (oleServiceProvider);

              VsPackageSdkStub.Logger.Trace ("VS package site initialized.");
            }
            else
            {
              VsPackageSdkStub.Logger.Error ($"Failed to query {typeof (IServiceProvider).FullName} interface.");
            }
          }
        }
        catch (Exception e)
        {
          VsPackageSdkStub.Logger.Error (e, "Failed to set VS package site.");
        }
        return null;
      });
    }

    IVsTask Microsoft.VisualStudio.Shell.Interop.IAsyncServiceProvider.QueryServiceAsync (ref Guid refServiceGuid)
    {
      // A ref parameter cannot be captured by the lambdas below, so it is copied to a local.
      var serviceGuid = refServiceGuid;
      Type serviceType;
      lock (myAsyncServices)
      {
        // Only locally registered types are answered, matched by Type.GUID; if several share a
        // GUID the first found wins.
        serviceType = myAsyncServices.Keys.FirstOrDefault (t => t.GUID == serviceGuid);
      }

      if (serviceType == null)
      {
        throw new ArgumentException (
          $"{serviceGuid:B} is not a GUID of any locally registered service.");
      }
      
      VsPackageSdkStub.Logger.Trace ($"{serviceGuid:B} is the GUID of {serviceType.FullName}. Getting the service async.");
      // Delegates to GetServiceAsync, which swallows non-critical errors.
      return JoinableTaskFactory.RunAsyncAsVsTask (VsTaskRunContext.UIThreadBackgroundPriority, token =>
        ((IAsyncServiceProvider) this).GetServiceAsync (serviceType));
    }

    Task<object> IAsyncServiceProvider.GetServiceAsync (Type serviceType) => 
      ((IAsyncServiceProvider2) this).GetServiceAsync (serviceType, true);
    
    Task<object> IAsyncServiceProvider2.GetServiceAsync (Type serviceType, bool swallowExceptions)
    {
      // Requests for the container interface, the base class or the concrete package type all
      // resolve to this instance.
      if (serviceType.IsEquivalentTo (typeof (IAsyncServiceContainer)) ||
          serviceType.IsEquivalentTo (typeof (VsAsyncPackage)) ||
          serviceType.IsEquivalentTo (GetType ()))
      {
        return Task.FromResult<object> (this);
      }
      
      if (IsPackageLocalService (serviceType))
      {
        return Task.FromResult (GetService (serviceType));
      }

      object service;
      lock (myAsyncServices)
      {
        // Only the dictionary lookup is locked; any factory runs outside the lock.
        myAsyncServices.TryGetValue (serviceType, out service);
      }

      if (service != null)
      {
        // A promoted entry is unwrapped: its Instance is the AsyncLazy until creation finishes,
        // then the service itself.
        if (service is VsPackageSdkStub.ProfferedService instance)
          service = instance.Instance;

        // The first caller starts the factory and later callers share the same task.
        if (service is AsyncLazy<object> lazyAsync)
          return lazyAsync.GetValueAsync (DisposalToken);

        return Task.FromResult (service);
      }

      return myAsyncSite.Value == null
        ? Task.FromResult ((object) null)
        : GetVsServiceAsync (serviceType, swallowExceptions);
    }

    /// <summary>
    /// Adapts the three-argument callback by dropping the progress argument; registration is not
    /// promoted.
    /// </summary>
    void IAsyncServiceContainer.AddService (Type serviceType, 
      AsyncServiceCreatorCallback serviceFactory) => 
      ((IAsyncServiceContainer) this).AddService (serviceType, 
        (container, token, service, progress) => serviceFactory.Invoke (container, token, service));

    void IAsyncServiceContainer.AddService (Type serviceType, AsyncServiceCreatorCallback serviceFactory, 
      bool promote) => 
      ((IAsyncServiceContainer) this).AddService (serviceType, 
        (container, token, service, progress) => serviceFactory.Invoke (container, token, service), promote);

    void IAsyncServiceContainer.AddService (Type serviceType, 
      AsyncServiceCreatorWithProgressCallback serviceFactory) => ((IAsyncServiceContainer) this)
      .AddService (serviceType, serviceFactory, false);
    
    void IAsyncServiceContainer.RemoveService (Type serviceType) => 
      ((IAsyncServiceContainer) this).RemoveService (serviceType, false);

    void IAsyncServiceContainer.AddService ([NotNull] Type serviceType, 
      [NotNull] AsyncServiceCreatorWithProgressCallback serviceFactory, 
      bool promote)
    {
      if (serviceType == null)
      {
        throw new ArgumentNullException (nameof(serviceType));
      }

      if (serviceFactory == null)
      {
        throw new ArgumentNullException (nameof(serviceFactory));
      }

      // Read once at registration; if Initialize has not yet supplied a proffer service, progress
      // reports are dropped.
      var progressCallback = myProfferAsyncService?.GetServiceProgressCallback ();
      var creationProgress = new Progress<ServiceProgressData> (progressData =>
      {
        if (progressCallback == null)
          return;

        var serviceGuid = serviceType.GUID;
        progressCallback.ReportProgress (ref serviceGuid,
          progressData.WaitMessage, progressData.ProgressText,
          progressData.CurrentStep, progressData.TotalSteps);
      });
      
      // Declared before assignment so the factory lambda can check that the stored entry is still
      // this very AsyncLazy.
      AsyncLazy<object> asyncLazy = null;
      asyncLazy = new AsyncLazy<object> (async () =>
      {
        var service = await serviceFactory (this, DisposalToken, serviceType, creationProgress);

        lock (myAsyncServices)
        {
          // When the package is being disposed, the new service is disposed (if disposable) and
          // null is returned.
          if (DisposalToken.IsCancellationRequested)
          {
            using (service as IDisposable) return null;
          }
          
          // An entry removed, or registered anew, while the factory ran is left as it is.
          if (!myAsyncServices.TryGetValue (serviceType, out var entry) ||
              entry != asyncLazy && (entry as VsPackageSdkStub.ProfferedService)?.Instance != asyncLazy)
          {
            return service;
          }

          // Replacing the AsyncLazy with the instance lets later lookups return it directly and
          // lets RemoveService dispose it; promoted entries keep their wrapper so the cookie
          // survives.
          if (entry is VsPackageSdkStub.ProfferedService ps)
          {
            ps.Instance = service;
          }
          else
          {
            myAsyncServices[serviceType] = service;
          }
        }

        return service;
      }, JoinableTaskFactory.WithPriority (VsTaskRunContext.UIThreadBackgroundPriority));
      
      VsPackageSdkStub.ProfferedService proffered;
      IProfferAsyncService profferAsyncService;
      lock (myAsyncServices)
      {
        // The duplicate check and the store share one lock, so two concurrent registrations of one
        // type cannot both succeed.
        if (myAsyncServices.ContainsKey (serviceType))
        {
          throw new InvalidOperationException ("Duplicated Service " + serviceType.FullName);
        }

        // Unpromoted services are visible only through this package's own lookups.
        if (!promote)
        {
          myAsyncServices[serviceType] = asyncLazy;
          return;
        }
        
        proffered = new VsPackageSdkStub.ProfferedService (asyncLazy);
        myAsyncServices[serviceType] = proffered;
        // Read under the lock, pairing with Initialize so each promoted entry is proffered by
        // exactly one of the two paths.
        profferAsyncService = myProfferAsyncService;
      }
      
      // The shell is called outside the lock.
      if (profferAsyncService != null)
      {
        var serviceGuid = serviceType.GUID;
        proffered.Cookie = profferAsyncService.ProfferAsyncService (ref serviceGuid, this);      
      }
    }

    void IAsyncServiceContainer.RemoveService (Type serviceType, bool promote)
    {
      object service;
      // The entry is removed under the lock; disposal and revocation happen after releasing it.
      lock (myAsyncServices)
      {
        if (!myAsyncServices.TryGetValue (serviceType, out service))
        {
          return;
        }

        myAsyncServices.Remove (serviceType);
      }

      // The stored entry is disposed if it implements IDisposable; a promoted entry also has its
      // Instance disposed and its cookie revoked.
      using (service as IDisposable)
      {
        if (!(service is VsPackageSdkStub.ProfferedService proffered))
          return;

        using ((proffered.Instance as IDisposable))
        {
          // A zero cookie means the service was never proffered.
          if (proffered.Cookie != 0)
          {
            myProfferAsyncService?.RevokeAsyncService (proffered.Cookie);
          }
        }
      }
    }

    /// <summary>
    /// No async tool window factory is supplied for any persistence slot.
    /// </summary>
    IVsAsyncToolWindowFactory IVsAsyncToolWindowFactoryProvider.GetAsyncToolWindowFactory (Guid guidPersistenceSlot) => 
      null;
    
    protected override void Dispose (bool disposing)
    {
      try
      {
        myAsyncPackageLifetimeDefinition.Terminate ();

        try
        {
          // Blocks until every task started through this package's factory finishes; cancellations
          // are ignored and other failures reach the outer catch.
          ThreadHelper.JoinableTaskFactory.Run (JoinableTaskCollection.JoinTillEmptyAsync);
        }
        catch (OperationCanceledException)
        {
        }
        catch (AggregateException ae)
        {
          // Handle rethrows an AggregateException if any inner exception is not a cancellation.
          ae.Handle (inner => inner is OperationCanceledException);
        }

        lock (myAsyncServices)
        {
          // Keys are copied first because RemoveService mutates the collection; the lock is
          // reentrant, so RemoveService's own lock succeeds on this thread.
          foreach (var serviceType in myAsyncServices.Keys.ToArray ())
          {
            ((IAsyncServiceContainer) this).RemoveService (serviceType);
          }
        }
      }
      catch (Exception e)
      {
        // Errors are only logged so that base.Dispose still runs.
        VsPackageSdkStub.Logger.Error (e);
      }

      base.Dispose (disposing);
    }
    
    private async Task<object> GetVsServiceAsync (Type serviceType, bool swallowExceptions)
    {
      object service;  
      try
      {
        var serviceProvider = myAsyncSite.Value;
        if (serviceProvider == null)
          return null;

        Task<object> getServiceTask;

        // Uses the richest interface the site implements; only IAsyncServiceProvider2 receives the
        // swallow flag.
        switch (serviceProvider)
        {
          case IAsyncServiceProvider2 asyncServiceProvider2:
            getServiceTask = asyncServiceProvider2.GetServiceAsync (serviceType, swallowExceptions);
            break;
          
          case IAsyncServiceProvider asyncServiceProvider:
            getServiceTask = asyncServiceProvider.GetServiceAsync (serviceType);
            break;
          
          default:
            var serviceGuid = serviceType.GUID;
            // The COM entry point works by GUID and returns an IVsTask, adapted to a Task by
            // AsTask.
            getServiceTask = AsTask<object> (serviceProvider.QueryServiceAsync (ref serviceGuid));
            break;
        }

        await getServiceTask;
        service = getServiceTask.Result;
      }
      catch (Exception e)
      {
        // Critical exceptions are always rethrown; others only when swallowExceptions is false.
        if (!swallowExceptions || IsCriticalException (e))
        {
          throw;
        }

        VsPackageSdkStub.Logger.Verbose (e, "Exception is swallowed.");
        service = null;
      }

      return service;
    }
    
    private async Task<T> GetVsServiceAsync<T> (bool swallowExceptions)
    {
      T service;

      try
      {
        // A result that is not a T throws InvalidCastException, which is handled like any other
        // lookup failure.
        service = (T) await GetVsServiceAsync (typeof (T), swallowExceptions);
      }
      catch (Exception e)
      {
        if (!swallowExceptions || IsCriticalException (e))
        {
          throw;
        }

        VsPackageSdkStub.Logger.Verbose (e, "Exception is swallowed.");
        service = default;
      }

      return service;
    }

    /// <summary>
    /// A task result that is not a T yields default instead of throwing.
    /// </summary>
    private async Task<T> AsTask<T> (IVsTask vsTask) => 
      await JoinableTaskFactory.RunAsync (async () => 
        await vsTask is T result ? result : default);
      
    /// <summary>
    /// An AggregateException counts as critical when ErrorHandler finds a critical exception inside
    /// it.
    /// </summary>
    private bool IsCriticalException (Exception ex)
    {
      return ErrorHandler.IsCriticalException (ex) || 
        ex is AggregateException ae && ErrorHandler.ContainsCriticalException (ae);
    }
  }
}
