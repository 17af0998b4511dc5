/*
 * Finds the per-instance Visual Studio folders under the local application-data root that hold the
 * private registry detour file, lets the user pick one from a modal popup menu, and writes that
 * hive as text through Dumper.DumpToNotepad. Execute gathers the candidates first and shows a
 * message instead of a menu when there are none. A menu click queues DumpVsDetour as a task.
 * DumpVsDetour opens the hive under a lifetime that spans the dump, then DumpRegistryHive walks it
 * depth-first, handing each value to DumpRegistryValue, in a layout close to a .reg file.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.I18n;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.DataContext;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;
using JetBrains.Platform.VisualStudio.Backend.Resources;
using JetBrains.Util;
using JetBrains.Util.DevEnv;
using JetBrains.Util.Interop.RegistryEx;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal
{
  [Action("Dump VS15+ Registry Hive")]
  public class DumpVs15DetourAction : IExecutableAction, IInsertLast<VisualStudioInternalGroup>
  {
    /// <summary>
    /// Always true, so the action is offered even when no detour files exist; Execute handles that
    /// case with a message.
    /// </summary>
    public bool Update([NotNull] IDataContext context, [NotNull] ActionPresentation presentation, [NotNull] DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute([NotNull] IDataContext context, [NotNull] DelegateExecute nextExecute)
    {
      var detourHives = new List<VsHive>();

      var appData =
        DevenvHostDiscovery.GetVsAppDataRootPath(Environment.SpecialFolder.LocalApplicationData);

      // Each child folder is kept only if it contains the detour file and its name, taken relative
      // to the root, parses as a VsHive; a null First from TryParse means the name did not parse,
      // and the folder is skipped.
      foreach (var folder in appData.GetChildDirectories("*"))
      {
        if ((folder / DevenvHostDiscovery.PrivateRegistryDetourFileInLocalAppData_Vs15lt_Build_2016_03_17).ExistsFile)
        {
          var pair = VsHive.TryParse(folder.MakeRelativeTo(appData).ToString());
          if (pair.First != null)
            detourHives.Add(pair.First);
        }
      }

      // Returning here keeps the menu from being built with no items.
      if (detourHives.Count == 0)
      {
        MessageBox.ShowInfo("No detour files found");
        return;
      }

      // Resolved before the menu opens because the menu callbacks and the queued dump task capture
      // these values.
      var threading = context.GetComponent<IThreading>();
      var jetPopupMenus = context.GetComponent<JetPopupMenus>();
      var contextSource = context.GetData(UIDataConstants.PopupWindowContextSource);

      jetPopupMenus.ShowModal(JetPopupMenu.ShowWhen.HasItems, (menuLifetime, menu) =>
      {
        // Installed instances are enumerated once per menu build and shared by every item
        // description below.
        var installed = DevenvHostDiscovery.EnumInstalledVs();

        menu.Caption.Value = WindowlessControlAutomation.Create("Select VS Instance");
        menu.PopupWindowContextSource = contextSource;
        menu.ItemKeys.AddRange(detourHives);
        menu.DescribeItem.Advise(menuLifetime, args =>
        {
          // Keys that are not VsHive get no description.
          var item = args.Key as VsHive;
          if (item == null)
            return;
          
          args.Descriptor.Text = $"{item.Version?.ToString()}{item.InstanceIdString} : {DevenvHostDiscovery.PresentVsLong(item, installed)}".NON_LOCALIZABLE();
          args.Descriptor.Tooltip = $"{DevenvHostDiscovery.GetVsAppDataPath(Environment.SpecialFolder.LocalApplicationData, item)}".NON_LOCALIZABLE();
          args.Descriptor.Style = MenuItemStyle.Important;
        });
        menu.ItemClicked.Advise(menuLifetime, key =>
        {
          var vsHive = key as VsHive;
          if (vsHive != null)
          {
            // The task is queued with Lifetime.Eternal, so closing the menu does not cancel a dump
            // that has started; Logger.Catch wraps the dump so an exception does not propagate out
            // of the task.
            threading.Tasks.Queue(Lifetime.Eternal, () =>
            {
              Logger.Catch(() => DumpVsDetour(vsHive));
            });
          }
        });
      });
    }

    private static void DumpVsDetour(VsHive vsHive)
    { 
      // The hive opened below is bound to this lifetime and stays open until the whole Notepad
      // dump has been written.
      Lifetime.Using(lifetime =>
      {
        Dumper.DumpToNotepad(writer =>
        {
          var hive = DevenvHostDiscovery.OpenRegistryHiveDetourForVs15lt(lifetime, vsHive);
          // A null hive produces a single explanatory line in place of the dump.
          if (hive == null)
          {
            writer.WriteLine(@"{0} file for {1} is not found or could not be opened.", 
              DevenvHostDiscovery.PrivateRegistryDetourFileInLocalAppData_Vs15lt_Build_2016_03_17, vsHive);
          }
          else
          {
            // Starts at the empty relative path, the hive root; read errors are reported through
            // writer.WriteLine into the same text.
            DumpRegistryHive(writer, hive.Value, BackSlashSeparatedRelativePath.Empty, new OnError("OnError", writer.WriteLine));
          }
        });
      });
    }

    /// <summary>
    /// Pre-order recursion: a blank line and a key header, then that key's values, then each
    /// subkey. With a root holding key A that holds key B, the headers come out as [$RootKey$\],
    /// [$RootKey$\A], [$RootKey$\A\B].
    /// </summary>
    private static void DumpRegistryHive(TextWriter writer, RegistryHiveAccess regHive, BackSlashSeparatedRelativePath subkey, OnError onError)
    {
      writer.WriteLine();
      writer.WriteLine("[$RootKey$\\{0}]", subkey);

      var valueNames = regHive.GetValueNames(subkey, onError);
      foreach (var valueName in valueNames)
      {
        DumpRegistryValue(writer, regHive, subkey, valueName, onError);
      }

      var subkeyNames = regHive.GetSubKeyNames(subkey, onError);
      foreach (var subkeyName in subkeyNames)
      {
        DumpRegistryHive(writer, regHive, subkey / subkeyName, onError);
      }
    }

    private static void DumpRegistryValue(TextWriter writer, RegistryHiveAccess regHive, BackSlashSeparatedRelativePath subkey, string valueName, OnError onError)
    {
      // An empty value name is the key's default value and is written as @=, as in .reg files.
      if (valueName.IsEmpty())
        writer.Write("@=");
      else
        writer.Write("\"{0}\"=", valueName);

      byte[] bytes;
      uint kind;
      // The raw bytes serve the null check and the hex cases; the string and DWORD cases read the
      // value again through typed getters.
      bytes = regHive.GetRawValue(subkey, valueName, out kind, onError);

      if (bytes == null)
      {
        writer.WriteLine("<null>");
        return;
      }

      switch ((RegValueType)kind)
      {
        case RegValueType.RegSZ:
        case RegValueType.RegExpandSz:
          writer.WriteLine("\"{0}\"", regHive.GetStringValue(subkey, valueName, onError));
          break;
        case RegValueType.RegDword:
          // X8 pads to eight uppercase hex digits, so 255 is written as dword:000000FF.
          writer.WriteLine("dword:{0:X8}", regHive.GetDwordValue(subkey, valueName, onError));
          break;
        case RegValueType.RegQword:
          // QWORD values are printed as the raw bytes in the order returned, not as a number.
          writer.WriteLine("hex(b):{0}", bytes.Select(x => string.Format("{0:X2}", x)).AggregateString(","));
          break;
        case RegValueType.RegBinary:
          writer.WriteLine("hex:{0}", bytes.Select(x => string.Format("{0:X2}", x)).AggregateString(","));
          break;
        case RegValueType.RegMultiSz:
          var value = regHive.GetStringArrayValue(subkey, valueName, onError);
          writer.Write("multi_sz:");

          // A missing string array leaves only the multi_sz: prefix, followed by a line break, so the
          // next value starts on its own line.
          if (value != null)
            writer.WriteLine(value.Select(x => "\"" + x + "\"").AggregateString(","));
          else
            writer.WriteLine();
          break;
        default:
          // Unrecognized kinds show the numeric kind, the enum cast (which formats as the number
          // when the value has no name), and the raw bytes in hex.
          writer.WriteLine("<Unknown value type {0} ({1})>:{2}", kind, ((RegValueType)kind), bytes.Select(x => string.Format("{0:X2}", x)).AggregateString(","));
          break;
      }
    }
  }
}
