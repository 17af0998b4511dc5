/*
 * Extends the base main-menu fixes so that Alt+R opens the MelbeTra menu when that menu sits
 * inside the Visual Studio Extensions menu. ApplyFixes first lets the base class run, then finds
 * the Extensions popup and the MelbeTra popup inside it and records both instance IDs, which later
 * menu searches compare against. While the OpenMelbeTraMenuByAltR setting is on and the main
 * window is loaded, an access-key catcher for R is kept in a grid of the Extensions menu item and
 * is installed again whenever that grid unloads. The key calls OpenMenu, which walks the WPF menu
 * tree, matches items by the InstanceID property of their IVsUIDataSource data context, and
 * expands the match.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.Utils;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.UI;
using JetBrains.UI.Extensions;
using JetBrains.UI.Interop;
using JetBrains.UI.SrcView.Controls;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading.Tasks;
using JetBrains.VsIntegration.Shell.Actions.Revised;
using JetBrains.VsIntegration.Shell.EnvDte;
using Microsoft.VisualStudio.CommandBars;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Shell.Actions
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class VsMelbeTraMainMenuFixesSinceVs16 : VsMelbeTraMainMenuFixes
  {
    /// <summary>
    /// Command ID of the Extensions popup in the main menu bar; ApplyFixes looks that popup up by
    /// it and then searches the popup's controls for the MelbeTra popup.
    /// </summary>
    private static readonly CommandID ourVsExtensionsMenuCommandId =
      new CommandID(new Guid("d309f791-903f-11d0-9efc-00a0c911004f"), 145);

    [NotNull] private readonly Lifetime myLifetime;
    [NotNull] private readonly IWpfMainWindow myMainWindow;
    [NotNull] private readonly IThreading myThreading;
    [NotNull] private readonly ISettingsStore mySettingsStore;
    [NotNull] private readonly ILogger myLogger;

    /// <summary>
    /// Holds one lifetime per installed catcher; starting the next one ends the previous one, so at
    /// most one catcher is live at a time, and TerminateCurrent removes the current one.
    /// </summary>
    [NotNull] private readonly SequentialLifetimes myCatcherLifetimes;

    /// <summary>
    /// Name of the IVsUIDataSource property whose integer value identifies a menu command; it is
    /// compared with the two recorded instance IDs.
    /// </summary>
    private const string InstanceIdPropertyName = "InstanceID";

    /// <summary>
    /// Set by ApplyFixes from the Extensions popup; it stays zero until both popups have been
    /// found.
    /// </summary>
    private int myExtensionsMenuInstanceId;

    public VsMelbeTraMainMenuFixesSinceVs16([NotNull] Lifetime lifetime, [NotNull] IEnvDteWrapper dte,
      [NotNull] VsOleCommandTargetHandler commandTargetHandler, [NotNull] IWpfMainWindow mainWindow,
      [NotNull] IThreading threading, [NotNull] ISettingsStore settingsStore, [NotNull] ILogger logger)
      : base(lifetime, threading, dte, commandTargetHandler, mainWindow, logger)
    {
      myLifetime = lifetime;
      myMainWindow = mainWindow ?? throw new ArgumentNullException(nameof(mainWindow));
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));
      mySettingsStore = settingsStore ?? throw new ArgumentNullException(nameof(settingsStore));
      myLogger = logger ?? throw new ArgumentNullException(nameof(logger));

      myCatcherLifetimes = new SequentialLifetimes(lifetime);
    }

    protected override async Task ApplyFixes(CommandID melbetraMenuCommandId)
    {
      await base.ApplyFixes(melbetraMenuCommandId);
      // This method assigns the inherited MelbeTra ID further down; a nonzero value ends it here,
      // so a later call does not search the popups or bind the setting again.
      if (myMelbetraMenuInstanceId != 0) return;

      var extensionsPopup = await TryGetMainMenuBarPopup(ourVsExtensionsMenuCommandId);
      if (extensionsPopup == null)
      {
        myLogger.Warn("The Extensions menu is not found in the VS main menu.");
        return;
      }

      var melbetraPopup = await TryFindCommandBarPopupByCommandId(extensionsPopup.Controls, melbetraMenuCommandId);
      if (melbetraPopup == null)
      {
        myLogger.Warn("MelbeTra menu is not found in the VS Extensions menu.");
        return;
      }

      // Continue running on the main UI thread
      await myThreading.Tasks.YieldTo(myLifetime, Scheduling.MainThread);

      myLogger.Verbose("MelbeTra menu is in the VS Extensions menu.");
      myMelbetraMenuInstanceId = melbetraPopup.InstanceId;
      myExtensionsMenuInstanceId = extensionsPopup.InstanceId;

      // The fix is flagged as applicable only once both popups have been found and their IDs
      // recorded.
      IsAltRFixApplicable.Value = true;
      // The reflection lookup happens here, before any catcher can call ExpandSubmenu.
      TryInitReflection();

      // The inner lifetime lasts while the setting is true; turning the setting off ends the
      // nested window lifetimes, and their termination hook below removes the catcher.
      mySettingsStore.BindToContextLive(myLifetime, ContextRange.ApplicationWide).GetValueProperty(myLifetime,
        (UserInterfaceSettings s) => s.OpenMelbeTraMenuByAltR).WhenTrue(myLifetime, lifetime =>
      {
        myMainWindow.MainWpfWindow.WhenNotNull(lifetime, (l, window) =>
        {
          window.WhenLoaded2(l, loadedLifetime =>
          {
            InstallAccessKeyCatcher(loadedLifetime);
            // Ending the window's loaded lifetime ends the current catcher lifetime, which removes
            // the catcher through the bracket in InstallAccessKeyCatcher.
            loadedLifetime.OnTermination(() => myCatcherLifetimes.TerminateCurrent());
          });
        });
      });
    }

    /// <summary>
    /// Installation is deferred to the dispatcher at above-average priority and is dropped if
    /// outerLifetime ends first. The catcher then lives under a fresh sequential lifetime and is
    /// queued again whenever its parent grid unloads, for as long as outerLifetime lives.
    /// </summary>
    private void InstallAccessKeyCatcher(Lifetime outerLifetime)
    {
      myLogger.Verbose("Queueing access key catcher installation.");
      myThreading.Dispatcher.BeginInvoke(outerLifetime, "InstallAccessKeyCatcher", InstallCatcher,
        TaskPriority.AboveAverage);

      void InstallCatcher()
      {
        myLogger.CatchWarn(() =>
        {
          var mainVsMenu = TryGetVsMainMenu();
          if (mainVsMenu == null)
          {
            myLogger.Warn("Could not install access key catcher. VS main menu is not found.");
            return;
          }

          var parent = FindParentForAccessKeyCatcher(mainVsMenu);
          if (parent == null)
          {
            myLogger.Warn("Could not install access key catcher. Could not found element to inject the catcher.");
            return;
          }

          // The lifetime for just the catcher
          myCatcherLifetimes.Next(lifetime =>
          {
            // Wait for the parent to load before we inject the catcher
            parent.WhenLoaded2(lifetime, loadedLifetime =>
            {
              myLogger.CatchWarn(() =>
              {
                // When the parent is unloaded, install the catcher again
                loadedLifetime.OnTermination(() => outerLifetime.TryExecute(() => InstallAccessKeyCatcher(outerLifetime)));
                // Keeps the catcher in the grid while the grid stays loaded; the release step
                // removes it and also ends the sequential lifetime.
                loadedLifetime.Bracket(() =>
                  {
                    myLogger.Verbose("Installing access key catcher.");
                    // The catcher is bound to the grid's loaded lifetime and calls OpenMenu when
                    // the R access key fires.
                    var catcher = new AccessKeyCatcher(loadedLifetime, "R", OpenMenu);
                    parent.Children.Add(catcher);
                    return catcher;
                  },
                  catcher =>
                  {
                    myLogger.Verbose("Removing access key catcher.");
                    parent.Children.Remove(catcher);
                    myCatcherLifetimes.TerminateCurrent();
                  });
              });
            });
          });
        });
      }
    }

    /// <summary>
    /// Returns the first Grid inside the menu item whose data-source InstanceID equals the
    /// Extensions ID, or else the nearest Grid above the main menu; it returns null only if neither
    /// exists.
    /// </summary>
    [CanBeNull]
    private Grid FindParentForAccessKeyCatcher([NotNull] Menu mainVsMenu)
    {
      // We're looking for MenuItem with DataContext as IVsUIDataSource (i.e. it's a command with a layout)
      // Where InstanceID property is the extensions menu instance id. Get the grid that's the parent of its
      // visual tree, e.g.
      //   MenuItem -> ContentPresenter -> Grid
      // We want to inject the catcher as a child of this grid.
      foreach (var menu in mainVsMenu.FindVisualDescendants<MenuItem>())
      {
        // Items whose data context is not an IVsUIDataSource, or that lack the property, read as 0
        // and so do not match a nonzero ID.
        if (GetVsDataSourcePropertyValue<int>(menu.DataContext, InstanceIdPropertyName) == myExtensionsMenuInstanceId)
        {
          var by = menu.FindVisualDescendant<Grid>();
          if (by != null) return by;
        }
      }

      // Fallback: If we couldn't find the Extensions menu item grid, use the closest ancestor grid of the main menu
      myLogger.Verbose("Could not find Extensions menu item grid, fall back to any ancestor grid.");
      return mainVsMenu.FindVisualAncestor<Grid>();
    }

    /// <summary>
    /// Does nothing until the MelbeTra ID is known. Otherwise it runs when the threading guard
    /// allows, first looking for a MelbeTra item already in the main menu's tree, and only if none
    /// is found opening the Extensions menu and searching inside it.
    /// </summary>
    private void OpenMenu()
    {
      if (myMelbetraMenuInstanceId == 0) return;
      myThreading.ExecuteOrQueueWhenNotGuarded(myLifetime, "OpenMelbeTraMenu", () =>
      {
        myLogger.CatchWarn(() =>
        {
          var mainVsMenu = TryGetVsMainMenu();
          if (mainVsMenu == null)
          {
            myLogger.Warn("Could not open MelbeTra menu. VS main menu is not found.");
            return;
          }

          // First level submenus are in Menus, Extensions etc.
          // The VS Extensions followed by MelbeTra menu is in the Extensions menu. We could just poll the MelbeTra
          // menu all the time, but this requires us checking that it's still in the Extensions menu. It's a little
          // easier to find the Extensions menu and then the MelbeTra menu
          MenuItem vsExtensionsMenu = null;
          // One pass serves both searches: a MelbeTra match returns at once, while the last
          // Extensions match seen is kept for the second step.
          foreach (var menu in mainVsMenu.FindVisualDescendants<MenuItem>())
          {
            var instanceId = GetVsDataSourcePropertyValue<int>(menu.DataContext, InstanceIdPropertyName);
            if (instanceId == myMelbetraMenuInstanceId)
            {
              // We found the MelbeTra menu! Expand and focus it
              ExpandSubmenu(menu);
              return;
            }

            if (instanceId == myExtensionsMenuInstanceId)
            {
              vsExtensionsMenu = menu;
            }
          }

          // Shouldn't happen, VS Extensions menu is always there
          if (vsExtensionsMenu == null)
          {
            myLogger.Warn("Could not open MelbeTra menu. VS Extensions menu is not found.");
            return;
          }

          // Expand the Extensions menu, we want the MelbeTra menu open now
          // Expand, but don't focus the menu, so we can continue walking the Extensions submenu
          ExpandSubmenu(vsExtensionsMenu, false);

          // Search for MelbeTra menu
          foreach (var menu in vsExtensionsMenu.FindDescendants<MenuItem>())
          {
            // After the Extensions submenu has been opened, its items are walked here, and a match
            // is expanded with focus.
            if (GetVsDataSourcePropertyValue<int>(menu.DataContext, InstanceIdPropertyName) ==
                myMelbetraMenuInstanceId)
            {
              ExpandSubmenu(menu);
              return;
            }
          }

          myLogger.Warn("Could not open MelbeTra menu. MelbeTra menu is not found in the VS Extensions menu.");
        });
      });
    }

    /// <summary>
    /// Returns the first WPF Menu under the main window, or null while the window is not available.
    /// </summary>
    [CanBeNull]
    private Menu TryGetVsMainMenu() => myMainWindow.MainWpfWindow.Value?.FindDescendant<Menu>();

    #region Hacky support for opening submenus with alt-R

    // In VS 2019, it's surprisingly hard to programmatically open a submenu and show accelerators for its items. We
    // can get at MenuItem.OpenSubmenuWithKeyboard, but it's internal, so we look it up via reflection. We use
    // it instead of setting IsSubmenuOpen to let Styles show accelerators.
    // We try it once, and if we fail, we just fall back to setting IsSubmenuOpen
    // https://social.msdn.microsoft.com/Forums/sqlserver/en-US/1bf4999f-27a4-4ed4-980c-dfee568f9836/accessing-a-menuitems-keyboard-event-handler?forum=wpf
    [CanBeNull] private static MethodInfo ourOpenSubmenuWithKeyboardMethod;
    /// <summary>
    /// Static, so a failing invocation is logged once per process rather than on every key press.
    /// </summary>
    private static bool ourOpenSubmenuWithKeyboardExceptionReported;

    /// <summary>
    /// Searches public and non-public instance methods. When nothing is found the field is null and
    /// ExpandSubmenu falls back to setting IsSubmenuOpen; errors during the lookup are only logged.
    /// </summary>
    private void TryInitReflection()
    {
      var menuItemType = typeof(MenuItem);
      try
      {
        ourOpenSubmenuWithKeyboardMethod = menuItemType.GetMethod("OpenSubmenuWithKeyboard",
          BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

        if (ourOpenSubmenuWithKeyboardMethod == null)
          myLogger.Warn($"{menuItemType.FullName} has no {"OpenSubmenuWithKeyboard"} method.");
      }
      catch (Exception e)
      {
        myLogger.Warn(
          $"Failed to get {menuItemType.FullName}.{"OpenSubmenuWithKeyboard"} method. {e.GetType().FullName}: {e.Message}");
      }
    }

    /// <summary>
    /// Without setFocus only IsSubmenuOpen is set. With setFocus the reflected keyboard opening is
    /// tried first and ends the call on success; a missing method or a failed invoke falls through
    /// to IsSubmenuOpen plus manual focus.
    /// </summary>
    private static void ExpandSubmenu(MenuItem menuItem, bool setFocus = true)
    {
      // We need to use an OpenSubmenuWithKeyboard to allow Styles to show accelerator keys while the submenu is open
      if (setFocus && ourOpenSubmenuWithKeyboardMethod != null)
      {
        try
        {
          ourOpenSubmenuWithKeyboardMethod.Invoke(menuItem, EmptyArray<object>.Instance);
          return;
        }
        catch (Exception e)
        {
          if (!ourOpenSubmenuWithKeyboardExceptionReported)
          {
            ourOpenSubmenuWithKeyboardExceptionReported = true;
            // The error is logged silently, and the menu is still opened by the fallback below.
            Logger.LogExceptionSilently(new InvalidOperationException(
              "Failed to invoke " + ourOpenSubmenuWithKeyboardMethod.Name + ".", e));
          }
        }
      }

      // Just expand submenu, no focus
      menuItem.IsSubmenuOpen = true;

      // Set focus to first menu item that can take it
      if (!setFocus) return;

      // For example, if the first descendant item is disabled and the second is enabled and
      // visible, focus goes to the second and the loop stops.
      foreach (var childMenu in menuItem.FindDescendants<MenuItem>())
      {
        if (childMenu.Focusable && childMenu.IsEnabled && childMenu.Visibility == Visibility.Visible)
        {
          childMenu.Focus();
          break;
        }
      }
    }

    /// <summary>
    /// Reads a named property from a VS UI data source and casts its data to T. It returns
    /// default(T) when the context is not a data source, the property is absent, the cast fails or
    /// any call throws. For T = int that default is 0, which callers comparing against a nonzero ID
    /// treat as no match.
    /// </summary>
    [CanBeNull]
    private T GetVsDataSourcePropertyValue<T>([NotNull] object dataContext, [NotNull] string propName)
    {
      try
      {
        var dataSource = dataContext as IVsUIDataSource;
        if (dataSource != null)
        {
          dataSource.GetValue(propName, out var value);
          if (value == null) return default(T);
          value.get_Data(out var data);
          // A boxed value of another type makes this cast throw, and the catch below turns that
          // into a warning and default(T).
          return (T) data;
        }

        // Reached for every context that is not a data source, so each such menu item logs a
        // warning on each search.
        myLogger.Warn($"DataContext is {dataContext.GetType().FullName}.");
      }
      catch (Exception e)
      {
        myLogger.Warn($"Failed to read IVsUIDataSource property {propName}. {e.GetType().FullName}: {e.Message}");
      }

      return default(T);
    }

    #region Optional dumping

#pragma warning disable 169, 414, 649
    /// <summary>
    /// Diagnostic helpers that write the main menu's items, with their verbs and data-source
    /// properties, to a text dump.
    /// </summary>
    [UsedImplicitly]
    private static void DumpVsMainMenu(Menu menu)
    {
      DumpVsMenuItemCollection(menu.Items);
    }

    private static void DumpVsMenuItemCollection(ItemCollection collection)
    {
      Dumper.DumpToNotepad(writer =>
      {
        if (collection == null)
        {
          writer.WriteLine("ItemCollection is null.");
          return;
        }

        try
        {
          // A MenuItem prints only its header; any other item prints its verbs and properties if
          // it is an IVsUIDataSource, and only its type name otherwise.
          foreach (var item in collection)
          {
            writer.WriteLine("{0}", item.GetType().FullName);
            var menuItem = item as MenuItem;
            if (menuItem != null)
            {
              writer.WriteLine(" Header = {0}", menuItem.Header);
              continue;
            }

            var dataSource = item as IVsUIDataSource;
            if (dataSource != null)
            {
              DumpDataSourceVerbs(dataSource, writer);
              DumpDataSourceProperties(dataSource, writer);
            }
          }
        }
        catch (Exception e)
        {
          writer.WriteLine("Failed to dump ItemCollection. " + e.GetType().FullName + ": " + e.Message);
        }
      });
    }

    private static void DumpDataSourceProperties(IVsUIDataSource dataSource, TextWriter writer)
    {
      try
      {
        HResults hr = (HResults) dataSource.EnumProperties(out var enumProperties);
        if (hr.Failed() || enumProperties == null)
        {
          writer.WriteLine($"Failed to EnumProperties. Result = {hr}");
          return;
        }

        writer.WriteLine("Properties");
        // Fetches one descriptor per call and stops on a failed HRESULT or when nothing more is
        // fetched.
        while (true)
        {
          var descriptor = new VsUIPropertyDescriptor[1];
          hr = (HResults) enumProperties.Next(1, descriptor, out var fetched);
          if (hr.Failed())
          {
            writer.WriteLine($"  EnumProperties.Next. Result = {hr}");
            break;
          }

          if (fetched == 0) break;

          var key = $"{descriptor[0].name} ({descriptor[0].type})";
          // Each property is read in its own try block, so an unreadable value is written as its
          // exception and the listing continues.
          try
          {
            object value = null;
            dataSource.GetValue(descriptor[0].name, out var uiObject);
            if (uiObject != null) uiObject.get_Data(out value);
            // DispatchWrapper values are shown through their wrapped object, so the dump shows the
            // actual content rather than the wrapper.
            var str = value is DispatchWrapper wrapper
              ? $"{wrapper.WrappedObject?.ToString() ?? "<null>"} DispatchWrapper({wrapper.WrappedObject?.GetType().FullName})"
              : $"{value?.ToString() ?? "<null>"} ({value?.GetType().FullName})";
            writer.WriteLine($"  {key} = {str}");
          }
          catch (Exception e)
          {
            writer.WriteLine($"  {key} = {e.GetType().FullName}: {e.Message}");
          }
        }
      }
      catch (Exception e)
      {
        writer.WriteLine($"Failed to EnumProperties. {e.GetType().FullName}: {e.Message}");
      }
    }

    private static void DumpDataSourceVerbs(IVsUIDataSource dataSource, TextWriter writer)
    {
      try
      {
        HResults hr = (HResults) dataSource.EnumVerbs(out var enumVerbs);
        if (hr.Failed() || enumVerbs == null)
        {
          writer.WriteLine($"Failed to EnumVerbs. Result = {hr}");
          return;
        }

        writer.WriteLine("Verbs");
        // Uses the same one-at-a-time enumeration as the properties dump, writing each verb name.
        while (true)
        {
          var descriptor = new string[1];
          hr = (HResults) enumVerbs.Next(1, descriptor, out var fetched);
          if (hr.Failed())
          {
            writer.WriteLine($"  EnumVerbs.Next. Result = {hr}");
            break;
          }

          if (fetched == 0) break;
          writer.WriteLine("  {0}", descriptor[0]);
        }
      }
      catch (Exception e)
      {
        writer.WriteLine("Failed to EnumVerbs. " + e.GetType().FullName + ": " + e.Message);
      }
    }
#pragma warning restore 169, 414, 649
    #endregion

    #endregion
  }
}
