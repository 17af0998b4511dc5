/*
 * Code-behind for a tracepoint text dialog. The constructor brands the window and preloads and
 * selects the initial text. Access keys insert debugger placeholders such as $PID at the selection
 * or at the end. The OK button sets IsCommited before closing, so callers read that flag after the
 * window closes to tell OK apart from any other way of closing.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Features.Resources;
using JetBrains.MelbeTra.Features.Navigation.Debugger;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.CrossFramework;
using JetBrains.UI.Extensions;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Debugger.TracePointEdit
{
  /// <summary>
  ///   Interaction logic for TracePointEditorDialog.xaml
  /// </summary>
  public partial class TracePointEditorDialog
  {
    public TracePointEditorDialog(Lifetime lifetime, string initialValue)
    {
      this.SetCanMaximize(false);
      this.SetCanMinimize(false);
      InitializeComponent();

      // The data rule is tied to the given lifetime, so it stays registered only while that
      // lifetime lives.
      this.AddDataRule(lifetime, "SettingsLayersDialog.DialogOwner", WindowUtil.DialogOwner,
        ctx => this.GetWin32Window());
      
      Icon = Shell.Instance.GetComponent<IWindowBranding>().WindowIcon.Value.ToAvalonImageSource();
      Title = Shell.Instance.GetComponent<IWindowBranding>().MakeWindowCaption(Strings.CreateTracepoint_Caption);
      IsCommited = false;
      InputBox.Text = initialValue;
      // Selecting all the text lets the first inserted placeholder replace the initial value,
      // because AppendText replaces any non-empty selection.
      InputBox.SelectAll();
    }

    /// <summary>
    /// Set to true only in OkOnClick. It stays false if the window is closed in any other way.
    /// </summary>
    public bool IsCommited { get; private set; }

    private void TracePointEditorDialog_OnAccessKeyPressed(object sender, AccessKeyPressedEventArgs e)
    {
      // Each recognised key marks the event handled so it is not routed further. Any other key is
      // left untouched.
      switch (e.Key)
      {
        case "A":
          e.Handled = true;
          AppendText("$ADDRESS");
          break;

        case "C":
          e.Handled = true;
          AppendText("$CALLER");
          break;

        case "S":
          e.Handled = true;
          AppendText("$CALLSTACK");
          break;

        case "F":
          e.Handled = true;
          AppendText("$FUNCTION");
          break;

        case "P":
          e.Handled = true;
          AppendText("$PID");
          break;

        case "N":
          e.Handled = true;
          AppendText("$PNAME");
          break;

        case "T":
          e.Handled = true;
          AppendText("$TID");
          break;

        case "M":
          e.Handled = true;
          AppendText("$TNAME");
          break;
      }
    }

    /// <summary>
    /// With a selection, the placeholder replaces it and the caret lands right after it: in "abc
    /// def" with "def" selected (start 4, length 3), T gives "abc $TID" with the caret at 8.
    /// Without a selection, the placeholder is appended after a space unless the text already ends
    /// in one, so "x = $PID" plus C becomes "x = $PID $CALLER".
    /// </summary>
    private void AppendText(string subtext)
    {
      var oldText = InputBox.Text;

      if (InputBox.SelectionLength > 0)
      {
        var selectionStart = InputBox.SelectionStart;
        var selectionLength = InputBox.SelectionLength;
        var replacedText = oldText.Remove(selectionStart, selectionLength).Insert(selectionStart, subtext);
        InputBox.Text = replacedText;
        InputBox.Select(selectionStart + subtext.Length, 0);
      }
      else
      {
        if (!oldText.EndsWith(" "))
          subtext = " " + subtext;
        InputBox.AppendText(subtext);
        InputBox.CaretIndex += subtext.Length;
      }
    }

    private void OkOnClick(object sender, RoutedEventArgs e)
    {
      IsCommited = true;
      Close();
    }
  }
}
