/*
 * Textual history provider for changes made to files from outside. Other code hands it finished
 * items through RegisterExternalChange, which publishes them on the ItemsAvailable signal. Items
 * this provider creates are of a nested type that shows a global-scope icon and a "changed
 * externally" title. Everything else comes from TextualHistoryProviderBase.
 */
using System;
using System.Drawing;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers.impl;
using JetBrains.IDE;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.Application.UI.Components.Fonts;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets;
using JetBrains.ProjectModel;
using JetBrains.Threading;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Textual
{
  /// <summary>
  /// Displays fields that were changed externally (not changed by MelbeTra, more or less the old
  /// implementation.
  /// </summary>
  [SolutionComponent]
  public class ExternalTextualHistoryProvider : TextualHistoryProviderBase
  {
    public ExternalTextualHistoryProvider(Lifetime lifetime, ISolution solution, FontsManager fontsManager, IFileTextCache textCache, IEditorManager editorManager, IShellLocks locks,
      DocumentManagerOperations documentManagerOperations, ISettingsStore settingsStore, LocalHistoryBracketProvider bracketProvider)
      : base(lifetime, solution, fontsManager, textCache, editorManager, locks, documentManagerOperations, settingsStore, bracketProvider)
    {
    }

    public override string Id
    {
      // The Id also names the persistent map and the signal, so changing this string leaves
      // previously stored items of this provider unreachable.
      get { return "ExternalTextualHistoryProvider"; }
    }

    /// <summary>
    /// Registers a change from outside
    /// </summary>
    /// <param name="item"></param>
    public void RegisterExternalChange(ILocalHistoryItem item)
    {
      // The item is wrapped in a one-element array paired with Id and fired asynchronously on the
      // calling thread's dispatcher, tied to the provider lifetime, so listeners run later rather
      // than inside this call.
      ItemsAvailable.BeginFire(myLifetime, JetDispatcher.CurrentDispatcher, Pair.Of(Id, new ILocalHistoryItem[]{ item }));
    }

    internal override TextHistoryItem CreateTextHistoryItemInternal(string guid, ISolution solution, FileSystemPath location,
      TextDiffFragment[] fragments, DateTime timeStamp, string customDisplayName, bool isValid = true)
    {
      // Returning the nested type here gives items created by this provider the external icon and
      // title; the remaining arguments go straight to its constructor.
      return new ExternalTextHistoryItem(guid, location, fragments, timeStamp, this, customDisplayName, isValid);
    }

    private class ExternalTextHistoryItem : TextHistoryItem, IExternalChange
    {
      public ExternalTextHistoryItem(string itemId, FileSystemPath pathToFile, TextDiffFragment[] fragments, DateTime timeStamp, ILocalHistoryProvider originatingProvider, string customDisplayName = null, bool isValid = true)
        : base(itemId, pathToFile, fragments, timeStamp, originatingProvider, customDisplayName, isValid)
      {
      }

      public override IconId Image
      {
        get
        {
          return ServicesThemedIcons.ScopeGlobal.Id;
        }
      }

      protected override void AppendTitle(RichText text)
      {
        // For a file named a.cs the title reads "Contents of 'a.cs' have been changed
        // externally.", with only the name in bold.
        text.Append("Contents of '");
        text.Append(PathToFile.Name, new TextStyle(FontStyle.Bold));
        text.Append("' have been changed externally.");
      }
    }
  }
}
