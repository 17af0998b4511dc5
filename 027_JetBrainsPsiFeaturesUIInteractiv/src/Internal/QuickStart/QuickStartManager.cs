/*
 * Shows an HTML quick-start guide in a tool window, whose content is registered only when this
 * solution's owner is the real one. Pages are read from embedded resources and wrapped in a shared
 * header and footer. Their {$...} macros are then expanded under a read lock into shortcut hints,
 * the solution name, or type names picked from the solution's symbols. Link clicks are queued onto
 * the shell and dispatched by prefix: they open options, load a page directly, or load one that
 * waits for idle caches. The view control sits in a field only while the tool window content
 * lifetime is alive, and deferred reloads and link handling reach it through that field.
 */
#pragma warning disable 1591

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.QuickStart
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.IO;
  using System.Linq;
  using System.Text;
  using System.Windows.Forms;
  using JetBrains.Application.Interop.NativeHook;
  using JetBrains.Application.Shortcuts;
  using JetBrains.Application.Threading;
  using JetBrains.Application.UI.ActionSystem.ActionManager;
  using JetBrains.Application.UI.ActionsRevised.Shortcuts;
  using JetBrains.Application.UI.Components;
  using JetBrains.Application.UI.Controls;
  using JetBrains.Application.UI.ToolWindowManagement;
  using JetBrains.Application.UI.UIAutomation;
  using JetBrains.ProjectModel;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Psi.Caches;
  using JetBrains.MelbeTra.Psi.Util;
  using JetBrains.MelbeTra.Resources.Shell;
  using JetBrains.UI.Controls.Browser;
  using JetBrains.UI.Extensions;
  using JetBrains.Util;
  using JetBrains.Application.UI.Actions.ActionManager;
  using JetBrains.Application.UI.ActionsRevised.Loader;
  using JetBrains.Lifetimes;
  using JetBrains.MelbeTra.Features.Internal.QuickStart;
  using Lifetimes = JetBrains.Lifetimes.Lifetime;

  [SolutionComponent]
  public class QuickStartManager
  {
    private readonly IPsiServices myPsiServices;
    private readonly IActionShortcuts myShortcutManager;
    private readonly ISolution mySolution;
    private readonly IActionManager myActionManager;
    private readonly IShellLocks myShellLocks;
    /// <summary>
    /// Non-null only between the bracket calls in the tool window factory; the cache-polling
    /// callback checks it because the window may close while polling.
    /// </summary>
    private HtmlViewControl myViewControl;
    /// <summary>
    /// Holds the latest cache-wait timer; a new PageWithCaches call disposes the previous one, so
    /// only the most recently requested page is loaded once caches go idle.
    /// </summary>
    private IDisposable myWaitingForCaches;

    public QuickStartManager(Lifetimes lifetime, ISolution solution,
                             ToolWindowManager toolWindowManager,
                             QuickStartManagerToolWindowDescriptor toolWindowDescriptor,
                             IActionManager actionManager, IWindowsHookManager windowsHookManager,
                             IShellLocks shellLocks, IPsiServices psiServices, IActionShortcuts shortcutManager,
                             IUIApplication environment)
    {
      mySolution = solution;
      myActionManager = actionManager;
      myShellLocks = shellLocks;
      myPsiServices = psiServices;
      myShortcutManager = shortcutManager;

      if (solution.GetComponent<ISolutionOwner>().IsRealSolutionOwner)
      {
        toolWindowManager.Classes[toolWindowDescriptor].RegisterInstance(
          lifetime, null, null, (lt, twi) =>
          {
            var containerControl = new QuickStartPanel(environment).BindToLifetime(lt);
            var viewControl = new HtmlViewControl(windowsHookManager, actionManager)
            {
              BackColor = Color.White,
              DocumentText = InitialPage(),
              Dock = DockStyle.Fill
            }.BindToLifetime(lt);

            // The field is set when the content lifetime starts and cleared when it ends.
            lt.AddBracket(() => myViewControl = viewControl, () => myViewControl = null);

            viewControl.LocalNavigation += (o, args) =>
            {
              // Link handling goes through the shell locks with the content lifetime rather than
              // running directly in the navigation event.
              myShellLocks.ExecuteOrQueue(lt, "QuickStartLink",
                                          () => LinkClicked(args));
            };

            // This bracket reads myViewControl, so it must come after the bracket above that
            // assigns it.
            lt.AddBracket(() => containerControl.Controls.Add(myViewControl),
                          () => containerControl.Controls.Remove(myViewControl));
            return new EitherControl(lt, containerControl);
          });
      }
    }

    private string InitialPage()
    {
      return LoadPage("FirstStart.html");
    }

    /// <summary>
    /// If caches are idle, the page loads at once. Otherwise a wait page is returned and a timer
    /// checks every half second, swapping in the requested page when caches become idle.
    /// </summary>
    private string PageWithCaches(string page)
    {
      if (myPsiServices.CachesState.IsIdle.Value)
        return LoadPage(page + ".html");
      if (myWaitingForCaches != null)
        myWaitingForCaches.Dispose();
      // Declared before assignment so the callback can dispose its own timer; disposing this local
      // rather than the field stops only this timer.
      IDisposable waiting = null;
      waiting = myWaitingForCaches = myShellLocks.QueueRecurring("QSM.WaitingForCaches",
                                                       TimeSpan.FromSeconds(0.5),
                                                       () =>
                                                       {
                                                         if (!myPsiServices.CachesState.IsIdle.Value)
                                                           return;
                                                         if (myViewControl != null)
                                                           myViewControl.DocumentText = LoadPage(page + ".html");
                                                         waiting.Dispose();
                                                       });
      return LoadPage("WaitForCaches.html");
    }

    private const string HtmlDoctype = @"<!DOCTYPE HTML PUBLIC ""-//W3C//DTD HTML 4.0 Transitional//EN"">";

    /// <summary>
    /// The .symbol class styles the type names wrapped by AddAbbreviation.
    /// </summary>
    private const string HtmlHead =
      @"
<HTML>
  <HEAD>
    <TITLE></TITLE>
<SCRIPT LANGUAGE='JavaScript'>
<!--
function toggle(elementid){
if (document.getElementById(elementid).style.display == 'none'){
document.getElementById(elementid).style.display = '';
} else {
document.getElementById(elementid).style.display = 'none';
}
} 
//-->
</SCRIPT>
    <style type='text/css'>

html, body { font-family:tahoma, sans-serif; font-size:90%; }
p { text-align:justify }
A { color: blue; cursor: hand; text-decoration: underline; }
A:link {color: blue; cursor: hand; text-decoration: underline; }
A:visited {color: blue; cursor: hand; text-decoration: underline;}
.symbol {color:darkblue; text-decoration: bold; }

    </style>
  </HEAD>
  ";

    /// <summary>
    /// The resource name is a fixed namespace prefix plus pageName. A missing resource yields the
    /// error page. Expansion takes a read lock because macros query symbols, the word index and
    /// cache state.
    /// </summary>
    private string LoadPage(string pageName)
    {
      Stream stream =
        typeof(QuickStartManagerToolWindowDescriptor).Assembly.GetManifestResourceStream(
          "JetBrains.MelbeTra.Features.Internal.Src.QuickStart." + pageName);
      if (stream == null)
        return ErrorPage(pageName);
      string docTextDraft;
      using (StreamReader reader = new StreamReader(stream))
        docTextDraft = reader.ReadToEnd();
      StringBuilder html = new StringBuilder();
      BuildHeader(html);
      html.Append(docTextDraft);
      BuildFooter(html);
      using (ReadLockCookie.Create())
        return ExpandMacros(html.ToString());
    }

    /// <summary>
    /// The error text is returned without macro expansion or a read lock.
    /// </summary>
    private string ErrorPage(object pageName)
    {
      StringBuilder html = new StringBuilder();
      BuildHeader(html);
      html.AppendFormat("Page {0} couldn't be loaded.", pageName);
      BuildFooter(html);
      return html.ToString();
    }

    /// <summary>
    /// Scans for "{$", finds its end with FindClosing, and splices in the evaluated result. For
    /// "a{$Shortcut|X}b", startIndex is 1 and the closing index is 13. "Shortcut|X" is evaluated,
    /// and the 13 characters "{$Shortcut|X}" are replaced. Scanning resumes at startIndex, so the
    /// inserted text is scanned again. An unclosed "{$" becomes "$$Unclosed$$", which holds no
    /// "{$", so the loop moves past it.
    /// </summary>
    private string ExpandMacros(string html)
    {
      int startIndex = 0;
      while (true)
      {
        startIndex = html.IndexOf("{$", startIndex);
        if (startIndex == -1)
          return html;
        var indexOf = FindClosing(html, startIndex + 2);
        if (indexOf == -1)
          html = html.Remove(startIndex, 2).Insert(startIndex, "$$Unclosed$$");
        else
        {
          // The evaluated result is itself expanded recursively, so macros in a parameter's chosen
          // text are expanded before insertion.
          var macro = EvaluateMacro(html.Substring(startIndex + 2, indexOf - startIndex - 2));
          html = html.Remove(startIndex, indexOf - startIndex + 1)
                     .Insert(startIndex, ExpandMacros(macro));
        }
      }
    }

    /// <summary>
    /// Compares the next "}" with the next "{$" from nextIndex. An earlier "{$" raises the depth,
    /// and an earlier "}" lowers it, returning when the depth reaches zero. If no "{$" remains, the
    /// next "}" is returned at once. For "{$A{$B}}{$C}" with index 2, the depth goes to 2, then 1,
    /// then 0, and 7 is returned.
    /// </summary>
    private int FindClosing(string html, int index)
    {
      var nextIndex = index;
      var unclosedCount = 1;
      while (true)
      {
        var closing = html.IndexOf("}", nextIndex);
        if (closing == -1)
          return -1;
        var opening = html.IndexOf("{$", nextIndex);
        if (opening == -1)
          return closing;
        if (opening > closing)
        {
          unclosedCount--;
          if (unclosedCount == 0)
            return closing;
          nextIndex = closing + 1;
        }
        else
        {
          unclosedCount++;
          nextIndex = opening + 2;
        }
      }
    }

    private string EvaluateMacro(string macro)
    {
      // The first '|'-separated part names the macro and the rest are parameters; an unrecognised
      // name throws.
      var parsed = macro.Split('|');
      switch (parsed[0])
      {
        case "Shortcut":
          return MacroShortcut(macro, parsed);
        case "SolutionName":
          return MacroSolutionName();
        case "RandomType":
          return MacroRandomTypeName(_ => true, false);
        case "RandomTypeWithAbbreviation":
          return MacroRandomTypeName(_ => true, true);
        case "RandomTypeWithInterface":
          return MacroRandomTypeName(element => element.GetSuperTypes().Any(TypesUtil.IsInterfaceType), false);
        case "RandomTypeWithFields":
          return MacroRandomTypeName(element =>
                                     {
                                       var c = element as IClass;
                                       return c != null && c.Fields.Count() > 3;
                                     }, false);
        case "RandomTypeWithUsages":
          return MacroRandomTypeName(element =>
                                     {
                                       var c = element as IClass;
                                       // The type must be a public class whose short name occurs
                                       // in more than three files of the word index.
                                       return c != null && c.AccessibilityDomain.DomainType == AccessibilityDomain.AccessibilityDomainType.PUBLIC &&
                                              myPsiServices.WordIndex.GetFilesContainingWord(c.ShortName).Count >
                                              3;
                                     }, false);
        case "IfCaches":
          return MacroIfCaches(macro, parsed);
        case "IfShortcutsNotSet":
          return MacroIfShortcutsNotSet(macro, parsed);
      }
		throw  new InvalidOperationException(string.Format("Unknown macro {0}", macro));
	}

    /// <summary>
    /// The text in the first parameter is shown only while no shortcut scheme is chosen; extra
    /// parameters are ignored.
    /// </summary>
    private string MacroIfShortcutsNotSet(string macro, string[] parsed)
    {
      if (parsed.Length < 2)
        throw new InvalidOperationException(string.Format("Not enough parameters: {0}", macro));
      var currentScheme = myShortcutManager.CurrentScheme;
      if (currentScheme == ShortcutScheme.NotSet)
        return parsed[1];
      return "";
    }


    /// <summary>
    /// The text in the first parameter is shown only while caches are still busy.
    /// </summary>
    private string MacroIfCaches(string macro, string[] parsed)
    {
      if (parsed.Length < 2)
        throw new InvalidOperationException(string.Format("Not enough parameters: {0}", macro));
      if (!myPsiServices.CachesState.IsIdle.Value)
        return parsed[1];
      return "";
    }

    /// <summary>
    /// Scores each short name that has a matching type by counting uppercase letters directly
    /// followed by a lowercase one, and keeps the last name with the highest score so far. If no
    /// name matches, the placeholder text is returned unchanged.
    /// </summary>
    private string MacroRandomTypeName(Func<ITypeElement, bool> predicate, bool abbreviate)
    {
        var symbolScopesContainer = myPsiServices.Symbols.GetSymbolScope(LibrarySymbolScope.NONE, true);
      var allShortNames = symbolScopesContainer.GetAllShortNames();
      string bestName = "any type name from solution";
      int maxUppercase = -1;
      var random = new Random();
	  foreach (string name in allShortNames)
	  {
		var elementsByShortName = symbolScopesContainer.GetElementsByShortName(name);
		bool typeExists = elementsByShortName.OfType<ITypeElement>().Any(predicate);
		if (typeExists)
		{
		  // The last character is excluded because it has no following letter; "QuickStartManager"
		  // scores 3 (Q, S, M).
		  int currentUppercase = name.Where(((c, index) => char.IsUpper(c) && index < name.Length - 1 && char.IsLower(name[index + 1]))).Count();
		  if (currentUppercase >= maxUppercase)
		  {
			bestName = name;
			maxUppercase = currentUppercase;
		  }
		  // Once a name scoring above 2 is held, Next(10) returns 8 or 9 with one chance in five,
		  // ending the scan early so results vary between calls.
		  if (maxUppercase > 2 && random.Next(10) > 7)
			return abbreviate ? AddAbbreviation(bestName) : bestName;
		}
	  }
	  if (maxUppercase == -1 || !abbreviate)
        return bestName;

      return AddAbbreviation(bestName);
    }

    /// <summary>
    /// Wraps the name and its uppercase letters in symbol spans; "QuickStartManager" gives the
    /// abbreviation "QSM".
    /// </summary>
    private static string AddAbbreviation(string name)
    {
      return string.Format("<span class=\"symbol\">{0}</span> (or abbreviation <span class=\"symbol\">{1}</span>)",
                           name, new string( name.Where(char.IsUpper).ToArray()));
    }

    private string MacroSolutionName()
    {
      return mySolution.Name;
    }

    private string MacroShortcut(string macro, string[] parsed)
    {
      if (parsed.Length < 2)
        throw new InvalidOperationException(string.Format("Not enough parameters: {0}", macro));
      // The first parameter is an action id, turned into text describing how to invoke that
      // action.
      return ShortcutManagerEx.GetHowToExecuteText(myActionManager, myActionManager.Defs.TryGetActionDefById(parsed[1]));
    }

    private void BuildHeader(StringBuilder html)
    {
      html.AppendLine(HtmlDoctype);
      html.AppendLine(HtmlHead);
      html.AppendLine("<BODY>");
    }

    private void BuildFooter(StringBuilder html)
    {
      html.AppendLine("</BODY>");
      html.AppendLine("</HTML>");
    }

    /// <summary>
    /// Links have the form "prefix:argument"; text without a colon and unknown prefixes are
    /// ignored, and parts after the second are dropped. "textpage" loads without waiting for
    /// caches, while "page" goes through the cache wait.
    /// </summary>
    private void LinkClicked(HtmlViewControl.StringEventArgs args)
    {
      var parsedArguments = args.String.Split(':');
      if (parsedArguments.Length < 2)
        return;
      switch (parsedArguments[0])
      {
        case "config":
          Shell.Instance.GetComponent<JetBrains.Application.UI.Options.OptionsDialog.OptionsManager>().ShowOptionsModal(parsedArguments[1]);
          return;
        case "textpage":
          myViewControl.DocumentText = LoadPage(string.Format("{0}.html", parsedArguments[1]));
          return;
        case "page":
          myViewControl.DocumentText = PageWithCaches(parsedArguments[1]);
          return;
      }
    }
  }

  /// <summary>
  /// The one-pixel padding on the left, right and bottom lets the shadow-coloured background show
  /// as a thin border around the fill-docked view.
  /// </summary>
  internal class QuickStartPanel : SafePanel
  {
    public QuickStartPanel(IUIApplication uiapp)
      : base(uiapp)
    {
      InitializeComponent();

    }

    private void InitializeComponent()
    {
      Dock = DockStyle.Fill;
      BorderStyle = BorderStyle.None;
      BackColor = SystemColors.ButtonShadow;
      Padding = new Padding(1, 0, 1, 1);
    }
  }
}
#pragma warning restore 1591
