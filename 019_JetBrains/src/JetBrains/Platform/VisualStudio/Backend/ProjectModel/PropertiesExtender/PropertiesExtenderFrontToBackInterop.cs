/*
 * Answers remote queries about the extended properties of a project, file or folder identified by
 * a search descriptor. It resolves the descriptor to one item in an opened project, then delegates
 * to each registered properties-extender provider that accepts that item for the Global location.
 * Each public method runs inside a read lock, resolves the item through TryGetProjectItem, and
 * then lists, reads, writes or edits properties. Writing a value and running a modal editor also
 * take a write lock, but only around the call that changes state. An unresolved item or an unknown
 * property name is logged at trace level and results in false, an empty list, null or no action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel.PropertiesExtender;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.PropertiesExtender;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;
using JetBrains.Util;
using JetBrains.Util.NetFX.Reflection;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.PropertiesExtender
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  [RdExt]
  public class PropertiesExtenderFrontToBackInterop : RdExtReflectionBindableBase, IPropertiesExtenderFrontToBackInterop
  {
    private readonly IShellLocks myLocks;
    private readonly ILogger myLogger;
    private readonly IBackendProjectModelLocator myProjectModelLocator;
    /// <summary>
    /// The providers are scanned in enumeration order. For get, set and editor calls, the first
    /// accepting provider with a matching property name wins.
    /// </summary>
    private readonly IImmutableEnumerable<IPropertiesExtenderProvider> myPropertiesExtenderProviders;

    public PropertiesExtenderFrontToBackInterop(
      Lifetime lifetime, RdShell rd,
      IShellLocks locks,
      ILogger logger,
      IBackendProjectModelLocator projectModelLocator,
      IImmutableEnumerable<IPropertiesExtenderProvider> propertiesExtenderProviders)
    {
      // Binds this Rd extension through the shell's Rd support for the component lifetime, so the
      // interface methods can be called over the protocol.
      rd.InitBind(this, lifetime);
      myLocks = locks;
      myLogger = logger;
      myProjectModelLocator = projectModelLocator;
      myPropertiesExtenderProviders = propertiesExtenderProviders;
    }

    /// <summary>
    /// A project descriptor resolves directly to a project. A file or folder descriptor resolves
    /// only when exactly one item matches, so zero or several matches give null, as does any other
    /// descriptor kind.
    /// </summary>
    [CanBeNull]
    private IProjectItem TryGetProjectItem([NotNull] IProjectItemSearchDescriptor projectItemSearchDescriptor)
    {
      if (projectItemSearchDescriptor is IProjectSearchDescriptor projectSearchDescriptor)
        return ReturnWhenProjectIsOpen(myProjectModelLocator.TryFindProject(projectSearchDescriptor));

      if (projectItemSearchDescriptor is IProjectFileOrFolderSearchDescriptor projectFileSearchDescriptor)
      {
        var projectItems = myProjectModelLocator.TryFindProjectItems(projectFileSearchDescriptor);
        if (projectItems.IsSingle())
          return ReturnWhenProjectIsOpen(projectItems.Single());
      }

      return null;
    }

    /// <summary>
    /// Returns null when the item is null, has no owning project, or belongs to a project that is
    /// not opened; otherwise returns the item unchanged.
    /// </summary>
    [CanBeNull]
    private static TProjectItem ReturnWhenProjectIsOpen<TProjectItem>([CanBeNull] TProjectItem projectItem)
      where TProjectItem : class, IProjectItem
    {
      if (projectItem == null)
        return null;

      var project = projectItem.GetProject();
      if (project == null)
        return null;

      if (!project.IsOpened)
        return null;

      return projectItem;
    }

    public bool CanExtend(IProjectItemSearchDescriptor projectItemSearchDescriptor)
    {
      return myLocks.ExecuteReadLockMaybeBreakingTransactionIfUnlucky(
        "PropertiesExtenderFrontToBackInterop::CanExtend",
        () =>
        {
          IProjectItem projectItem = TryGetProjectItem(projectItemSearchDescriptor);
          if (projectItem == null)
          {
            myLogger.Trace("CanExtend for {0}: no project item found", projectItemSearchDescriptor);
            return false;
          }

          // Any stops at the first provider that accepts the item, so later providers are not
          // queried.
          if (myPropertiesExtenderProviders.Any(provider => provider.CanExtend(projectItem, PropertiesLocation.Global)))
          {
            myLogger.Trace("CanExtend for {0}: true", projectItemSearchDescriptor);
            return true;
          }

          myLogger.Trace("CanExtend for {0}: false", projectItemSearchDescriptor);
          return false;
        });
    }

    public IEnumerable<PropertyDescriptorArgs> GetPropertyDescriptorArgs(
      IProjectItemSearchDescriptor projectItemSearchDescriptor)
    {
      return myLocks.ExecuteReadLockMaybeBreakingTransactionIfUnlucky(
        "PropertiesExtenderFrontToBackInterop::GetPropertyDescriptors",
        () =>
        {
          IProjectItem projectItem = TryGetProjectItem(projectItemSearchDescriptor);
          if (projectItem == null)
          {
            myLogger.Trace("GetPropertyDescriptors for {0}: no project item found", projectItemSearchDescriptor);
            return Enumerable.Empty<PropertyDescriptorArgs>();
          }

          // Results go into a list rather than a lazy sequence, so the descriptors are enumerated
          // while the read lock is still held. Names from different providers are concatenated
          // without removing duplicates.
          var descriptorArgs = new List<PropertyDescriptorArgs>();

          foreach (var provider in myPropertiesExtenderProviders)
            if (provider.CanExtend(projectItem, PropertiesLocation.Global))
            {
              IEnumerable<PropertyDescriptorArgs> propertyDescriptorArgs =
                provider.GetPropertyDescriptors(projectItem).Select(propertyDescriptor => propertyDescriptor.ToPropertyDescriptorArgs());
              descriptorArgs.AddRange(propertyDescriptorArgs);
            }

          myLogger.Trace("GetPropertyDescriptors for {0}: {1}",
            projectItemSearchDescriptor, descriptorArgs.Select(args => args.Name).QuoteListIfNeeded());
          return descriptorArgs;
        });
    }

    /// <summary>
    /// The same null comes back for a missing item, a missing property and a property whose value
    /// is null, so callers cannot tell these apart.
    /// </summary>
    public object GetPropertyValue(IProjectItemSearchDescriptor projectItemSearchDescriptor, string propertyName)
    {
      return myLocks.ExecuteReadLockMaybeBreakingTransactionIfUnlucky(
        "PropertiesExtenderFrontToBackInterop::GetPropertyValue",
        () =>
        {
          IProjectItem projectItem = TryGetProjectItem(projectItemSearchDescriptor);
          if (projectItem == null)
          {
            myLogger.Trace("GetPropertyValue {0} for {1}: no project item found",
              propertyName, projectItemSearchDescriptor);
            return null;
          }

          // Names are compared with ordinal equality, and the search returns on the first match,
          // so a same-named property from a later provider is never read.
          foreach (var provider in myPropertiesExtenderProviders)
            if (provider.CanExtend(projectItem, PropertiesLocation.Global))
              foreach (var propertyDescriptor in provider.GetPropertyDescriptors(projectItem))
                if (propertyDescriptor.Name == propertyName)
                {
                  var value = propertyDescriptor.GetValue(projectItem);
                  myLogger.Trace("GetPropertyValue {0} for {1}: {2}",
                    propertyName, projectItemSearchDescriptor, value);
                  return value;
                }

          myLogger.Trace("GetPropertyValue {0} for {1}: no property found", propertyName, projectItemSearchDescriptor);
          return null;
        });
    }

    public void SetPropertyValue(IProjectItemSearchDescriptor projectItemSearchDescriptor, string propertyName,
      object value)
    {
      // Lookup happens under a read lock. Only the SetValue call below is wrapped in a write lock,
      // and only the first matching descriptor is written.
      myLocks.ExecuteReadLockMaybeBreakingTransactionIfUnlucky(
        "PropertiesExtenderFrontToBackInterop::SetPropertyValue",
        () =>
        {
          IProjectItem projectItem = TryGetProjectItem(projectItemSearchDescriptor);
          if (projectItem == null)
          {
            myLogger.Trace("SetPropertyValue {0} for {1}: no project item found", propertyName,
              projectItemSearchDescriptor);
            return;
          }

          foreach (var provider in myPropertiesExtenderProviders)
            if (provider.CanExtend(projectItem, PropertiesLocation.Global))
              foreach (var propertyDescriptor in provider.GetPropertyDescriptors(projectItem))
                if (propertyDescriptor.Name == propertyName)
                {
                  myLocks.ExecuteWithWriteLock(() => propertyDescriptor.SetValue(projectItem, value));
                  myLogger.Trace("SetPropertyValue {0} for {1}: {2}",
                    propertyName, projectItemSearchDescriptor, value);
                  return;
                }

          myLogger.Trace("SetPropertyValue {0} for {1}: no property found", propertyName, projectItemSearchDescriptor);
        });
    }

    public void RunModalUIEditor(IProjectItemSearchDescriptor projectItemSearchDescriptor, string propertyName)
    {
      myLocks.ExecuteReadLockMaybeBreakingTransactionIfUnlucky(
        "PropertiesExtenderFrontToBackInterop::RunModalUIEditor",
        () =>
        {
          IProjectItem projectItem = TryGetProjectItem(projectItemSearchDescriptor);
          if (projectItem == null)
          {
            myLogger.Trace("RunModalUIEditor {0} for {1}: no project item found",
              propertyName, projectItemSearchDescriptor);
            return;
          }

          foreach (var provider in myPropertiesExtenderProviders)
            if (provider.CanExtend(projectItem, PropertiesLocation.Global))
              foreach (var propertyDescriptor in provider.GetPropertyDescriptors(projectItem))
                if (propertyDescriptor.Name == propertyName)
                {
                  // The descriptor's UITypeEditor receives null for both the context and the
                  // service provider, and its return value is discarded. When the descriptor has
                  // no such editor, nothing runs, yet the trace below is still written.
                  myLocks.ExecuteWithWriteLock(() =>
                    ((System.Drawing.Design.UITypeEditor) propertyDescriptor.GetEditor(typeof(System.Drawing.Design.UITypeEditor)))
                      ?.EditValue(null, null));
                  myLogger.Trace("RunModalUIEditor {0} for {1}",
                    propertyName, projectItemSearchDescriptor);
                  return;
                }

          myLogger.Trace("RunModalUIEditor {0} for {1}: no property found",
            propertyName, projectItemSearchDescriptor);
        });
    }
  }
}
