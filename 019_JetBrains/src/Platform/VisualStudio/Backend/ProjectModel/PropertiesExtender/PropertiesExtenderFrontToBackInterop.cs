/*
 * Answers property-window requests about a project item: whether it can be extended, which extra
 * properties it has, reading and writing their values, and opening their modal editors. Each
 * public method wraps its body in
 * PropertiesExtenderUtils.ExecuteReadLockMaybeBreakingTransactionIfUnlucky, with a label used to
 * name the operation. Inside, it first resolves the search descriptor to a project item in an
 * opened project. It then walks the registered extender providers that accept that item for the
 * properties window. Value lookups match properties by exact name, and the first match in provider
 * order wins. Every outcome, including a failed lookup, is written to the trace log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.PropertiesExtender;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using JetBrains.Util.Reflection;
using JetBrains.Util.Special;
using Platform.VisualStudio.Protocol.FrontToBack.ProjectModel.PropertiesExtender;

namespace Platform.VisualStudio.Backend.ProjectModel.PropertiesExtender
{
    [SolutionComponent]
    public class PropertiesExtenderFrontToBackInterop : IPropertiesExtenderFrontToBackInterop
    {
        private readonly IShellLocks myLocks;
        private readonly ILogger myLogger;
        private readonly IBackendProjectModelLocator myProjectModelLocator;
        /// <summary>
        /// Providers are iterated in the order this sequence yields them, and that order decides
        /// which descriptor wins when two providers expose the same property name.
        /// </summary>
        private readonly IEnumerable<IPropertiesExtenderProvider> myPropertiesExtenderProviders;

        public PropertiesExtenderFrontToBackInterop(IShellLocks locks, ILogger logger, IBackendProjectModelLocator projectModelLocator, IEnumerable<IPropertiesExtenderProvider> propertiesExtenderProviders)
        {
            myLocks = locks;
            myLogger = logger;
            myProjectModelLocator = projectModelLocator;
            myPropertiesExtenderProviders = propertiesExtenderProviders;
        }

        /// <summary>
        /// Requires the read lock to be held already, which each caller's wrapper provides. A
        /// project descriptor is tried first. A file or folder descriptor must match exactly one
        /// item, so a file linked into two projects gives two items and yields null. Any other
        /// descriptor kind also yields null.
        /// </summary>
        [CanBeNull]
        private IProjectItem TryGetProjectItem([NotNull] IProjectItemSearchDescriptor projectItemSearchDescriptor)
        {
            myLocks.AssertReadAccessAllowed();
            var projectSearchDescriptor = projectItemSearchDescriptor as IProjectSearchDescriptor;
            if (projectSearchDescriptor != null)
            {
                var projectItem = myProjectModelLocator.TryFindProject(projectSearchDescriptor);
                return ReturnWhenProjectIsOpen(projectItem);
            }
            var projectFileOrFolderSearchDescriptor = projectItemSearchDescriptor as IProjectFileOrFolderSearchDescriptor;
            if (projectFileOrFolderSearchDescriptor != null)
            {
                // Zero or several matches are treated as unresolved rather than guessing which
                // item is meant.
                var projectItems = myProjectModelLocator.TryFindProjectItems(projectFileOrFolderSearchDescriptor);
                if (projectItems.IsSingle())
                    return ReturnWhenProjectIsOpen(projectItems.Single());
            }
            return null;
        }

        /// <summary>
        /// Passes the item through only when it is non-null, belongs to a project and that project
        /// is opened; in every other case it returns null, so callers see items of closed projects
        /// as not found.
        /// </summary>
        [CanBeNull]
        private static TProjectItem ReturnWhenProjectIsOpen<TProjectItem>([CanBeNull] TProjectItem projectItem) where TProjectItem: class, IProjectItem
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

        /// <summary>
        /// True when at least one provider accepts the resolved item for the properties window; an
        /// unresolved item gives false.
        /// </summary>
        public bool CanExtend(IProjectItemSearchDescriptor projectItemSearchDescriptor)
        {
            return PropertiesExtenderUtils.ExecuteReadLockMaybeBreakingTransactionIfUnlucky(myLocks, "PropertiesExtenderFrontToBackInterop::CanExtend", () =>
            {
                var projectItem = TryGetProjectItem(projectItemSearchDescriptor);
                if (projectItem == null)
                {
                    myLogger.Trace("CanExtend for {0}: no project item found", projectItemSearchDescriptor);
                    return false;
                }
                if (myPropertiesExtenderProviders.Any(provider => provider.CanExtend(projectItem, PropertiesLocation.PropertiesWindow)))
                {
                    myLogger.Trace("CanExtend for {0}: true", projectItemSearchDescriptor);
                    return true;
                }
                myLogger.Trace("CanExtend for {0}: false", projectItemSearchDescriptor);
                return false;
            });
        }

        /// <summary>
        /// Concatenates descriptors from every accepting provider without removing duplicates, so
        /// two providers exposing a property called "Name" produce two entries. The list is fully
        /// built before the trace line, which logs the names.
        /// </summary>
        public IEnumerable<PropertyDescriptorArgs> GetPropertyDescriptorArgs(IProjectItemSearchDescriptor projectItemSearchDescriptor)
        {
            return PropertiesExtenderUtils.ExecuteReadLockMaybeBreakingTransactionIfUnlucky(myLocks, "PropertiesExtenderFrontToBackInterop::GetPropertyDescriptors", () =>
            {
                var projectItem = TryGetProjectItem(projectItemSearchDescriptor);
                if (projectItem == null)
                {
                    myLogger.Trace("GetPropertyDescriptors for {0}: no project item found", projectItemSearchDescriptor);
                    return Enumerable.Empty<PropertyDescriptorArgs>();
                }

                var list = new List<PropertyDescriptorArgs>();
                foreach (var propertiesExtenderProvider in myPropertiesExtenderProviders)
                {
                    if (propertiesExtenderProvider.CanExtend(projectItem, PropertiesLocation.PropertiesWindow))
                    {
                        var propertyDescriptorArgses = propertiesExtenderProvider.GetPropertyDescriptors(projectItem).Select(propertyDescriptor => propertyDescriptor.ToPropertyDescriptorArgs());
                        list.AddRange(propertyDescriptorArgses);
                    }
                }
                myLogger.Trace("GetPropertyDescriptors for {0}: {1}", projectItemSearchDescriptor, list.Select(args => args.Name).QuoteListIfNeeded());
                return list;
            });
        }

        /// <summary>
        /// Returns the value of the first descriptor whose name equals propertyName exactly,
        /// case-sensitive. A null result can mean an unresolved item, an unknown property, or a
        /// property whose value is null.
        /// </summary>
        public object GetPropertyValue(IProjectItemSearchDescriptor projectItemSearchDescriptor, string propertyName)
        {
            return PropertiesExtenderUtils.ExecuteReadLockMaybeBreakingTransactionIfUnlucky(myLocks, "PropertiesExtenderFrontToBackInterop::GetPropertyValue", () =>
            {
                var projectItem = TryGetProjectItem(projectItemSearchDescriptor);
                if (projectItem == null)
                {
                    myLogger.Trace("GetPropertyValue {0} for {1}: no project item found", propertyName, projectItemSearchDescriptor);
                    return null;
                }

                foreach (var propertiesExtenderProvider in myPropertiesExtenderProviders)
                {
                    if (propertiesExtenderProvider.CanExtend(projectItem, PropertiesLocation.PropertiesWindow))
                    {
                        foreach (var propertyDescriptor in propertiesExtenderProvider.GetPropertyDescriptors(projectItem))
                        {
                            if (propertyDescriptor.Name == propertyName)
                            {
                                var propertyValue = propertyDescriptor.GetValue(projectItem);
                                myLogger.Trace("GetPropertyValue {0} for {1}: {2}", propertyName, projectItemSearchDescriptor, propertyValue);
                                return propertyValue;
                            }
                        }
                    }
                }
                myLogger.Trace("GetPropertyValue {0} for {1}: no property found", propertyName, projectItemSearchDescriptor);
                return null;
            });
        }

        /// <summary>
        /// Only the first descriptor with a matching name is written; later providers exposing the
        /// same name are never touched.
        /// </summary>
        public void SetPropertyValue(IProjectItemSearchDescriptor projectItemSearchDescriptor, string propertyName, object value)
        {
            PropertiesExtenderUtils.ExecuteReadLockMaybeBreakingTransactionIfUnlucky(myLocks, "PropertiesExtenderFrontToBackInterop::SetPropertyValue", () =>
            {
                var projectItem = TryGetProjectItem(projectItemSearchDescriptor);
                if (projectItem == null)
                {
                    myLogger.Trace("SetPropertyValue {0} for {1}: no project item found", propertyName, projectItemSearchDescriptor);
                    return;
                }

                foreach (var propertiesExtenderProvider in myPropertiesExtenderProviders)
                {
                    if (propertiesExtenderProvider.CanExtend(projectItem, PropertiesLocation.PropertiesWindow))
                    {
                        foreach (var propertyDescriptor in propertiesExtenderProvider.GetPropertyDescriptors(projectItem))
                        {
                            if (propertyDescriptor.Name == propertyName)
                            {
                                // The write goes through the write lock, while the lookup itself
                                // ran inside the read-lock wrapper.
                                myLocks.ExecuteWithWriteLock(() => propertyDescriptor.SetValue(projectItem, value));
                                myLogger.Trace("SetPropertyValue {0} for {1}: {2}", propertyName, projectItemSearchDescriptor, value);
                                return;
                            }
                        }
                    }
                }
                myLogger.Trace("SetPropertyValue {0} for {1}: no property found", propertyName, projectItemSearchDescriptor);
            });
        }

        /// <summary>
        /// Finds the first descriptor matching by name and opens its editor under the write lock.
        /// </summary>
        public void RunModalUIEditor(IProjectItemSearchDescriptor projectItemSearchDescriptor, string propertyName)
        {
            PropertiesExtenderUtils.ExecuteReadLockMaybeBreakingTransactionIfUnlucky(myLocks, "PropertiesExtenderFrontToBackInterop::RunModalUIEditor", () =>
            {
                var projectItem = TryGetProjectItem(projectItemSearchDescriptor);
                if (projectItem == null)
                {
                    myLogger.Trace("RunModalUIEditor {0} for {1}: no project item found", propertyName, projectItemSearchDescriptor);
                    return;
                }

                foreach (var propertiesExtenderProvider in myPropertiesExtenderProviders)
                {
                    if (propertiesExtenderProvider.CanExtend(projectItem, PropertiesLocation.PropertiesWindow))
                    {
                        foreach (var propertyDescriptor in propertiesExtenderProvider.GetPropertyDescriptors(projectItem))
                        {
                            if (propertyDescriptor.Name == propertyName)
                            {
                                myLocks.ExecuteWithWriteLock(() =>
                                {
                                    // Asks the descriptor for an editor of type UITypeEditor; when
                                    // none is returned, nothing is shown. EditValue is called
                                    // without a provider or value, so an editor such as
                                    // StringEditor must read and store the value itself.
                                    var typeEditor = (System.Drawing.Design.UITypeEditor)propertyDescriptor.GetEditor(typeof(System.Drawing.Design.UITypeEditor));
                                    typeEditor?.EditValue(null, null);
                                });
                                myLogger.Trace("RunModalUIEditor {0} for {1}", propertyName, projectItemSearchDescriptor);
                                return;
                            }
                        }
                    }
                }
                myLogger.Trace("RunModalUIEditor {0} for {1}: no property found", propertyName, projectItemSearchDescriptor);
            });
        }
    }
}
