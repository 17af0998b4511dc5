/*
 * Opens a MelbeTra menu from the Visual Studio main menu by keyboard while the
 * OpenMelbeTraMenuByAltR user setting is on. The constructor chains lifetimes (setting true, main
 * window present, window loaded) into InstallAccessKeyCatcher, which adds an AccessKeyCatcher for
 * "R" to the grid holding the main menu. The catcher calls OpenMenu, which runs
 * TryOpenMelbeTraMenu. That method finds menu items by the InstanceID value of their
 * IVsUIDataSource data context, expanding the Extensions menu first when the MelbeTra menu sits
 * inside it. The static Dump methods write menu items, verbs and properties to a text dump.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Utils;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.UI.Menu;
using JetBrains.UI;
using JetBrains.UI.Extensions;
using JetBrains.UI.Interop;
using JetBrains.UI.SrcView.Controls;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;
using JetBrains.Util.Threading.Tasks;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDte = EnvDTE;
using JetBrains.VsIntegration.Shell;
using JetBrains.VsIntegration.Shell.ActionManagement;
using JetBrains.VsIntegration.Shell.Actions.Revised;
using JetBrains.VsIntegration.UI.Menu;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Shell.Actions
{
  [ShellComponent]
  public partial class OpenMelbeTraMainMenuSinceVs16 : OpenMelbeTraMainMenuVsCore
  {
    private static readonly CommandID ourVsExtensionsMenuCommandId =
      new CommandID(new Guid("d309f791-903f-11d0-9efc-00a0c911004f"), 145);

    private readonly Lifetime myLifetime;
    // MelbeTra disable once NotAccessedField.Local
    private readonly EnvDte.DTE myDte;
    private readonly IVsActionManager myVsActionManager;
    private readonly IWpfMainWindow myMainWindow;
    private readonly IThreading myThreading;
    private readonly ILogger myLogger;

    private const string InstanceIdPropertyName = "InstanceID";
    /// <summary>
    /// Compared with each menu item's InstanceID data-source value; while it is 0,
    /// TryOpenMelbeTraMenu returns without touching the menu, so 0 means the id is not known.
    /// </summary>
    private int myMelbetraMenuInstanceId;
    private int myExtensionsMenuInstanceId;
    /// <summary>
    /// Parameterless method invoked on a MenuItem to open its submenu as a keyboard would; when
    /// null, ExpandSubmenu opens the submenu and sets focus by hand instead.
    /// </summary>
    private MethodInfo myOpenSubmenuWithKeyboardMethod;
    /// <summary>
    /// Keeps a failing reflected call from logging a warning on every key press: only the first
    /// failure is logged.
    /// </summary>
    private bool myOpenSubmenuWithKeyboardExceptionReported;
    private bool myIsInitialized;

    public OpenMelbeTraMainMenuSinceVs16(
      Lifetime lifetime,
      [NotNull] EnvDte.DTE dte,
      [NotNull] IVsActionManager vsActionManager,
      [NotNull] IWpfMainWindow mainWindow,
      [NotNull] IThreading threading,
      [NotNull] ISettingsStore settingsStore,
      [NotNull] ILogger logger)
    {
      myLifetime = lifetime;
      myDte = dte ?? throw new ArgumentNullException(nameof(dte));
      myVsActionManager = vsActionManager ?? throw new ArgumentNullException(nameof(vsActionManager));
      myMainWindow = mainWindow ?? throw new ArgumentNullException(nameof(mainWindow));
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));
      myLogger = logger ?? throw new ArgumentNullException(nameof(logger));
      if (settingsStore == null)
        throw new ArgumentNullException(nameof(settingsStore));

      // Live application-wide binding, so later changes to the setting reach the property below
      // while the lifetime lasts.
      var settingProperty = settingsStore
        .BindToContextLive(
          lifetime, ContextRange.ApplicationWide,
          default(BindToContextFlags)
        )
        .GetValueProperty(lifetime, (UserInterfaceSettings key) => key.OpenMelbeTraMenuByAltR);

      // Each nested lifetime ends when its condition stops holding, so turning the setting off
      // ends the window and loaded lifetimes too, and the Bracket in TryInstallAccessKeyCatcher
      // then removes the catcher.
      settingProperty.WhenTrue(lifetime, enabledLifetime =>
        mainWindow.MainWpfWindow.WhenNotNull(enabledLifetime, (windowLifetime, window) =>
          window.WhenLoaded(windowLifetime, InstallAccessKeyCatcher))
      );
    }

    public override bool IsApplicable => true;

    /// <summary>
    /// Work is bound to outerLifetime, so it is dropped if that lifetime ends before the dispatcher
    /// runs it; it runs at the lowest priority, after pending higher-priority dispatcher work, and
    /// CatchWarn turns any exception into a logged warning.
    /// </summary>
    private void InstallAccessKeyCatcher(Lifetime outerLifetime)
    {
      ILoggerEx.Verbose(myLogger, "Queueing access key catcher installation.");
      myThreading.Dispatcher.BeginInvoke(outerLifetime, "InstallAccessKeyCatcher", () =>
        LogEx.CatchWarn(myLogger, () => TryInstallAccessKeyCatcher(outerLifetime)), TaskPriority.Lowest);
    }

    /// <summary>
    /// Either lookup failing only logs a warning, so no catcher is installed and no retry is
    /// scheduled until InstallAccessKeyCatcher is called again.
    /// </summary>
    private void TryInstallAccessKeyCatcher(Lifetime outerLifetime)
    {
      var vsMenu = TryGetMainVsMenu();
      if (vsMenu == null)
      {
        ILoggerEx.Warn(myLogger, "Could not install access key catcher. VS main menu is not found.");
        return;
      }

      // The catcher is added as a child of the nearest Grid above the menu, not of the menu
      // itself.
      var parent = vsMenu.FindAncestor<Grid>();
      if (parent == null)
      {
        ILoggerEx.Warn(myLogger, "Could not install access key catcher. VS main menu ancestor is not found.");
        return;
      }

      parent.WhenLoaded(outerLifetime, loadedLifetime => LogEx.CatchWarn(myLogger, () =>
      {
        // Adding on start and removing on termination keeps at most one catcher per load of the
        // parent, since each unload ends loadedLifetime and each reload installs afresh.
        loadedLifetime.Bracket(() =>
          {
            ILoggerEx.Verbose(myLogger, "Installing access key catcher.");
            var catcher = new AccessKeyCatcher(loadedLifetime, "R", OpenMenu);
            parent.Children.Add(catcher);
            return catcher;
          },
          catcher =>
          {
            ILoggerEx.Verbose(myLogger, "Removing access key catcher.");
            parent.Children.Remove(catcher);
          });

        // Install again once the parent gets reloaded.
        loadedLifetime.OnTermination(() => outerLifetime.TryExecute(() => InstallAccessKeyCatcher(outerLifetime), false));
      }));
    }

    /// <summary>
    /// Runs TryOpenMelbeTraMenu only once the threading guard allows it, under the component
    /// lifetime, and logs rather than throws any failure.
    /// </summary>
    public void OpenMenu()
    {
      myThreading.ExecuteOrQueueWhenNotGuarded(myLifetime, "OpenMelbeTraMenu",
        () => { LogEx.CatchWarn(myLogger, TryOpenMelbeTraMenu); });
    }

    /// <summary>
    /// Two passes: first the whole visual tree of the main menu is searched, and a direct hit is
    /// opened with focus; otherwise the Extensions item found in that pass is opened without focus
    /// and its own descendants are searched for the MelbeTra item.
    /// </summary>
    private void TryOpenMelbeTraMenu()
    {
      EnsureInitialized();

      if (myMelbetraMenuInstanceId == 0)
        return;

      var vsMenu = TryGetMainVsMenu();
      if (vsMenu == null)
      {
        ILoggerEx.Warn(myLogger, "Could not open MelbeTra menu. VS main menu is not found.");
        return;
      }

      MenuItem menuVsExtensions = null;
      // Returns on the first MelbeTra match, but keeps overwriting menuVsExtensions, so the last
      // matching Extensions item is the one used below.
      foreach (var menuItemCommand in vsMenu.FindVisualDescendants<MenuItem>())
      {
        var instanceId = GetVsDataSourcePropertyValue<int>(menuItemCommand.DataContext, InstanceIdPropertyName);

        if (instanceId == myMelbetraMenuInstanceId)
        {
          ExpandSubmenu(menuItemCommand, setFocus: true);
          return;
        }

        if (instanceId == myExtensionsMenuInstanceId)
          menuVsExtensions = menuItemCommand;
      }

      if (menuVsExtensions == null)
      {
        ILoggerEx.Warn(myLogger, "Could not open MelbeTra menu. VS Extensions menu is not found.");
        return;
      }

      // Expand "Extensions" menu.
      ExpandSubmenu(menuVsExtensions, setFocus: false);

      // Expand MelbeTra menu and set focus.
      foreach (var menuItemCommand in menuVsExtensions.FindDescendants<MenuItem>())
      {
        // Unlike the first pass, this walks FindDescendants of the expanded Extensions item rather
        // than FindVisualDescendants of the main menu.
        var instanceId = GetVsDataSourcePropertyValue<int>(menuItemCommand.DataContext, InstanceIdPropertyName);

        if (instanceId == myMelbetraMenuInstanceId)
        {
          ExpandSubmenu(menuItemCommand, setFocus: true);
          return;
        }
      }

      // Reached only when the Extensions menu was opened but none of its descendants carried the
      // MelbeTra instance id; the Extensions menu is left open.
      ILoggerEx.Warn(myLogger, "Could not open MelbeTra menu. MelbeTra menu is not found in the VS Extensions menu.");
    }

    /// <summary>
    /// With setFocus, a successful reflected call ends the method, skipping the manual focus loop;
    /// on failure it falls back to opening the submenu and focusing an item. Without setFocus it
    /// only opens the submenu.
    /// </summary>
    private void ExpandSubmenu([NotNull] MenuItem menuItem, bool setFocus)
    {
      if (setFocus)
      {
        if (myOpenSubmenuWithKeyboardMethod != null)
        {
          try
          {
            myOpenSubmenuWithKeyboardMethod.Invoke(menuItem, EmptyArray<object>.Instance);
            return;
          }
          catch (Exception ex)
          {
            if (!myOpenSubmenuWithKeyboardExceptionReported)
            {
              myOpenSubmenuWithKeyboardExceptionReported = true;
              LogEx.Warn(myLogger, ex, $"Failed to invoke {myOpenSubmenuWithKeyboardMethod.Name}.");
            }
            // nothing else to do but setting IsSubmenuOpen below
          }
        }

        menuItem.IsSubmenuOpen = true;

        // Focus goes to the first descendant that is focusable, visible and enabled, which skips a
        // leading separator; if none qualifies, the submenu stays open with nothing focused.
        foreach (var menuItemCommand in menuItem.FindDescendants<MenuItem>())
        {
          // MelbeTra's menu item, first child menu item may be a separator
          var isFocusable = menuItemCommand.Focusable;
          var isVisible = menuItemCommand.Visibility == Visibility.Visible;
          var isEnabled = menuItemCommand.IsEnabled;
          if (isFocusable && isVisible && isEnabled)
          {
            menuItemCommand.Focus();
            break;
          }
        }
      }
      else
      {
        menuItem.IsSubmenuOpen = true;
      }
    }

    [CanBeNull]
    private CommandID GetMelbeTraMenuCommandID()
    {
      // Null when the VsMelbeTraMenu action definition is missing or has no command id in the
      // mapping.
      var action = myVsActionManager.Defs.TryGetActionDef<VsMelbeTraMenu>();
      var id = action?.TryGetCommandId(myVsActionManager.VsCommandIdMapping);
      if (id == null)
        return null;
      return (CommandID) id.Value;
    }

    [CanBeNull]
    private Menu TryGetMainVsMenu()
    {
      var mainWindow = myMainWindow.MainWpfWindow.Value;
      // Takes the first Menu found under the main WPF window.
      return mainWindow.FindDescendant<Menu>();
    }

    /// <summary>
    /// Reads the named property through IVsUIDataSource.GetValue and get_Data, then casts. Returns
    /// default(T) when the value is null, when the context is not a data source, or on any
    /// exception, a failed cast included; for int this gives 0, the same value that means "unknown"
    /// above.
    /// </summary>
    private T GetVsDataSourcePropertyValue<T>(object dataContext, string propName)
    {
      try
      {
        if (dataContext is IVsUIDataSource dataSource)
        {
          dataSource.GetValue(propName, out var value);
          if (value == null) return default(T);

          value.get_Data(out var res);
          return (T) res;
        }

        // A null dataContext throws on GetType here, and the catch below reports it instead.
        ILoggerEx.Warn(myLogger, $"DataContext is {dataContext.GetType().FullName}.");
      }
      catch (Exception ex)
      {
        ILoggerEx.Warn(myLogger, $"Failed to read IVsUIDataSource property {propName}. {ex.GetType().FullName}: {ex.Message}");
      }
      return default(T);
    }

    // MelbeTra disable once UnusedMember.Local
    [UsedImplicitly]
    private static void DumpVsMenuItemCollection(ItemCollection collection)
    {
      // Writes each item's type name, plus the header for a MenuItem or the verbs and properties
      // for an IVsUIDataSource, into a .txt dump; exceptions are written into the dump rather than
      // thrown.
      Dumper.DumpToNotepad(writer =>
      {
        if (collection == null)
        {
          writer.WriteLine("ItemCollection is null.");
          return;
        }

        try
        {
          foreach (var item in collection)
          {
            writer.WriteLine($"{item.GetType().FullName}");
            switch (item)
            {
              case MenuItem menuItem:
                writer.WriteLine($" Header = {menuItem.Header}");
                break;
              case IVsUIDataSource dataSource:
                DumpDataSourceVerbs(dataSource, writer);
                DumpDataSourceProperties(dataSource, writer);
                break;
            }
          }
        }
        catch (Exception ex)
        {
          writer.WriteLine($"Failed to dump ItemCollection. {ex.GetType().FullName}: {ex.Message}");
        }
      }, ".txt");
    }

    private static void DumpDataSourceProperties([NotNull] IVsUIDataSource dataSource, [NotNull] TextWriter writer)
    {
      try
      {
        var result = (HResults) dataSource.EnumProperties(out var enumProperties);
        if (result.Failed() || enumProperties == null)
        {
          writer.WriteLine($@"Failed to EnumProperties. Result = {result}");
          return;
        }

        writer.WriteLine(@"Properties");
        while (true)
        {
          // Fetches one descriptor per Next call; a failed result or fetched == 0 ends the loop.
          var property = new VsUIPropertyDescriptor[1];
          if ((result = (HResults) enumProperties.Next(1, property, out uint fetched)).Failed())
          {
            writer.WriteLine($@"  EnumProperties.Next. Result = {result}");
            break;
          }

          if (fetched == 0) break;

          var propName = $"{property[0].name} ({property[0].type})";
          // Each value is read in its own try, so one property that throws is written with its
          // exception and the rest are still listed.
          try
          {
            object value = null;
            dataSource.GetValue(property[0].name, out var val);
            // A null holder leaves value null, which is written as <null>.
            if (val != null) val.get_Data(out value);

            if (value == null)
              writer.WriteLine($@"  {propName} = <null>");
            else
              writer.WriteLine($@"  {propName} = {value} ({value.GetType().FullName})");
          }
          catch (Exception ex)
          {
            writer.WriteLine($@"  {propName} = {ex.GetType().FullName}: {ex.Message}");
          }
        }
      }
      catch (Exception ex)
      {
        writer.WriteLine($@"Failed to EnumProperties. {ex.GetType().FullName}: {ex.Message}");
      }
    }

    /// <summary>
    /// Lists verbs the same way as DumpDataSourceProperties: one per Next call, stopping on a
    /// failed result or when nothing is fetched.
    /// </summary>
    private static void DumpDataSourceVerbs([NotNull] IVsUIDataSource dataSource, [NotNull] TextWriter writer)
    {
      try
      {
        var result = (HResults) dataSource.EnumVerbs(out var enumVerbs);
        if (result.Failed() || enumVerbs == null)
        {
          writer.WriteLine($@"Failed to EnumVerbs. Result = {result}");
          return;
        }

        writer.WriteLine(@"Verbs");
        while (true)
        {
          var verb = new string[1];
          if ((result = (HResults) enumVerbs.Next(1, verb, out uint fetched)).Failed())
          {
            writer.WriteLine($@"  EnumVerbs.Next. Result = {result}");
            break;
          }

          if (fetched == 0) break;

          writer.WriteLine($@"  {verb[0]}");
        }
      }
      catch (Exception ex)
      {
        writer.WriteLine($@"Failed to EnumVerbs. {ex.GetType().FullName}: {ex.Message}");
      }
    }
  }
}
