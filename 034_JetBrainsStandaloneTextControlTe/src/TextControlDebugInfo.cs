/*
 * Keeps a per-editor, timestamped text log of focus and data-context changes for debugging.
 * Instances are found through the Tag of framework elements, so one log can name other editors by
 * their moniker. The view passed to the constructor shows as "Self". ToString prints a header line
 * followed by the entries, newest first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using JetBrains.DataFlow;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.Standalone.TextControl.TextControl
{
  internal class TextControlDebugInfo
  {
    private readonly string myMoniker;
    private readonly FrameworkElement mySyntaxEditorView;
    private readonly IList<string> myLogList;

    public TextControlDebugInfo(string moniker, FrameworkElement syntaxEditorView)
    {
      myLogList = new List<string>();
      myMoniker = moniker;
      mySyntaxEditorView = syntaxEditorView;
    }

    public void LogFocusState(bool focused, FrameworkElement elementFromManager)
    {
      // A missing element, or a Tag that is not debug info, is shown as "null".
      var info = elementFromManager == null ? null : elementFromManager.Tag as TextControlDebugInfo;
      myLogList.Add($"{GetCurrentTime()} FocusState: {focused.ToString()} CurrentDataContext: {GetTexControlName(info)}");
    }

    public void LogDataContextChange(PropertyChangedEventArgs<ITextControl> args)
    {
      LogManagerChange(args, "DataContextChange");
    }

    public void LogFocusChange(PropertyChangedEventArgs<ITextControl> args)
    {
      LogManagerChange(args, "FocusChange");
    }

    public override string ToString()
    {
      var b = new StringBuilder();
      b.AppendFormat("{0} Info for text document: {1}", GetCurrentTime(), myMoniker);
      b.AppendLine();
      // Entries are written in reverse order of logging, so the newest comes first.
      foreach (var txt in myLogList.Reverse())
        b.AppendLine(txt);

      return b.ToString();
    }

    private void LogManagerChange(PropertyChangedEventArgs<ITextControl> args, string info)
    {
      // Only SyntaxEditorTextControl instances can yield debug info; any other control, or a
      // missing old or new value, is treated as null.
      var textcontrolOld = args.HasOld ? args.Old as SyntaxEditorTextControl : null;
      var frameworkElementOld = textcontrolOld == null ? null : textcontrolOld.VisualElement;
      var infoOld = frameworkElementOld == null ? null : frameworkElementOld.Tag as TextControlDebugInfo;
      var textcontrolNew = args.HasNew ? args.New as SyntaxEditorTextControl : null;
      var frameworkElementNew = textcontrolNew == null ? null : textcontrolNew.VisualElement;
      var infoNew = frameworkElementNew == null ? null : frameworkElementNew.Tag as TextControlDebugInfo;
      // Nothing is logged unless at least one side carries debug info. "Self" is decided by
      // reference comparison with this editor's own view.
      if (infoOld != null || infoNew != null)
        myLogList.Add(
          $"{GetCurrentTime()} {info}: {(mySyntaxEditorView == frameworkElementOld ? "Self" : GetTexControlName(infoOld))} => {(mySyntaxEditorView == frameworkElementNew ? "Self" : GetTexControlName(infoNew))}");
    }

    private string GetCurrentTime()
    {
      // Local time with seven fractional second digits, followed by a colon and a space.
      return $"{DateTime.Now.ToString("HH:mm:ss.fffffff")}: ";
    }

    /// <summary>
    /// Returns the other instance's moniker, or the literal "null" when there is none.
    /// </summary>
    private string GetTexControlName(TextControlDebugInfo from)
    {
      if (from != null)
        return from.myMoniker;

      return "null";
    }
  }
}
