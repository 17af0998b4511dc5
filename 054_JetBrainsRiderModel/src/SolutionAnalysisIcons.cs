/*
 * Holds ten Icon values as one immutable record that can be read from an UnsafeReader, written to
 * an UnsafeWriter, compared by value and pretty-printed. The stream carries no field names, so
 * Read and Write must handle the fields in the same fixed order. The constructor rejects every
 * null argument, so the getters, Equals, GetHashCode and Print can use each property without a
 * null check. Equality, hashing and printing all cover the same ten fields in declaration order.
 */
using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;
using JetBrains.Annotations;

// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  public class SolutionAnalysisIcons : IEquatable<SolutionAnalysisIcons>, IPrintable
  {
    /// <summary>
    /// Every property has a private setter that only the constructor assigns, so an instance keeps
    /// its ten icons for its whole lifetime.
    /// </summary>
    [NotNull]
    public Icon IgnoreAction { get; private set; }
    [NotNull]
    public Icon UnignoreAction { get; private set; }
    [NotNull]
    public Icon ShowIgnoredToggle { get; private set; }
    [NotNull]
    public Icon PauseAction { get; private set; }
    [NotNull]
    public Icon ContinueAction { get; private set; }
    [NotNull]
    public Icon DisableAction { get; private set; }
    [NotNull]
    public Icon EnableAction { get; private set; }
    [NotNull]
    public Icon ReanalyzeErrorsAction { get; private set; }
    [NotNull]
    public Icon ReanalyzeAllAction { get; private set; }
    [NotNull]
    public Icon ToolWindow { get; private set; }
    
    /// <summary>
    /// All ten null checks run before any assignment, so a null argument throws
    /// ArgumentNullException naming that parameter and leaves no partly filled object behind.
    /// </summary>
    public SolutionAnalysisIcons([NotNull] Icon ignoreAction, [NotNull] Icon unignoreAction, [NotNull] Icon showIgnoredToggle, [NotNull] Icon pauseAction, [NotNull] Icon continueAction, [NotNull] Icon disableAction, [NotNull] Icon enableAction, [NotNull] Icon reanalyzeErrorsAction, [NotNull] Icon reanalyzeAllAction, [NotNull] Icon toolWindow)
    {
      if (ignoreAction == null) throw new System.ArgumentNullException("ignoreAction");
      if (unignoreAction == null) throw new System.ArgumentNullException("unignoreAction");
      if (showIgnoredToggle == null) throw new System.ArgumentNullException("showIgnoredToggle");
      if (pauseAction == null) throw new System.ArgumentNullException("pauseAction");
      if (continueAction == null) throw new System.ArgumentNullException("continueAction");
      if (disableAction == null) throw new System.ArgumentNullException("disableAction");
      if (enableAction == null) throw new System.ArgumentNullException("enableAction");
      if (reanalyzeErrorsAction == null) throw new System.ArgumentNullException("reanalyzeErrorsAction");
      if (reanalyzeAllAction == null) throw new System.ArgumentNullException("reanalyzeAllAction");
      if (toolWindow == null) throw new System.ArgumentNullException("toolWindow");
      IgnoreAction = ignoreAction;
      UnignoreAction = unignoreAction;
      ShowIgnoredToggle = showIgnoredToggle;
      PauseAction = pauseAction;
      ContinueAction = continueAction;
      DisableAction = disableAction;
      EnableAction = enableAction;
      ReanalyzeErrorsAction = reanalyzeErrorsAction;
      ReanalyzeAllAction = reanalyzeAllAction;
      ToolWindow = toolWindow;
    }
    /// <summary>
    /// Reads exactly ten Icons in the same order that Write emits them; moving one line in only one
    /// of the two methods would hand every later icon to the wrong property. The values go through
    /// the constructor, so a null coming back from Icon.Read would surface as
    /// ArgumentNullException.
    /// </summary>
    public static SolutionAnalysisIcons Read(SerializationCtx ctx, UnsafeReader reader)
    {
      JetBrains.Rider.Model.Icon ignoreAction = JetBrains.Rider.Model.Icon.Read(ctx, reader);
      JetBrains.Rider.Model.Icon unignoreAction = JetBrains.Rider.Model.Icon.Read(ctx, reader);
      JetBrains.Rider.Model.Icon showIgnoredToggle = JetBrains.Rider.Model.Icon.Read(ctx, reader);
      JetBrains.Rider.Model.Icon pauseAction = JetBrains.Rider.Model.Icon.Read(ctx, reader);
      JetBrains.Rider.Model.Icon continueAction = JetBrains.Rider.Model.Icon.Read(ctx, reader);
      JetBrains.Rider.Model.Icon disableAction = JetBrains.Rider.Model.Icon.Read(ctx, reader);
      JetBrains.Rider.Model.Icon enableAction = JetBrains.Rider.Model.Icon.Read(ctx, reader);
      JetBrains.Rider.Model.Icon reanalyzeErrorsAction = JetBrains.Rider.Model.Icon.Read(ctx, reader);
      JetBrains.Rider.Model.Icon reanalyzeAllAction = JetBrains.Rider.Model.Icon.Read(ctx, reader);
      JetBrains.Rider.Model.Icon toolWindow = JetBrains.Rider.Model.Icon.Read(ctx, reader);
      return new SolutionAnalysisIcons(ignoreAction, unignoreAction, showIgnoredToggle, pauseAction, continueAction, disableAction, enableAction, reanalyzeErrorsAction, reanalyzeAllAction, toolWindow);
    }
    
    /// <summary>
    /// The value is not checked for null, so a null value fails on the first property access before
    /// anything is written; the write order must stay identical to Read.
    /// </summary>
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SolutionAnalysisIcons value)
    {
      JetBrains.Rider.Model.Icon.Write(ctx, writer, value.IgnoreAction);
      JetBrains.Rider.Model.Icon.Write(ctx, writer, value.UnignoreAction);
      JetBrains.Rider.Model.Icon.Write(ctx, writer, value.ShowIgnoredToggle);
      JetBrains.Rider.Model.Icon.Write(ctx, writer, value.PauseAction);
      JetBrains.Rider.Model.Icon.Write(ctx, writer, value.ContinueAction);
      JetBrains.Rider.Model.Icon.Write(ctx, writer, value.DisableAction);
      JetBrains.Rider.Model.Icon.Write(ctx, writer, value.EnableAction);
      JetBrains.Rider.Model.Icon.Write(ctx, writer, value.ReanalyzeErrorsAction);
      JetBrains.Rider.Model.Icon.Write(ctx, writer, value.ReanalyzeAllAction);
      JetBrains.Rider.Model.Icon.Write(ctx, writer, value.ToolWindow);
    }
    
    /// <summary>
    /// The GetType comparison demands an exact runtime type match, so an instance of a derived type
    /// never equals a plain SolutionAnalysisIcons even with the same icons.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (object.ReferenceEquals(null, obj)) return false;
      if (object.ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((SolutionAnalysisIcons) obj);
    }
    
    public bool Equals(SolutionAnalysisIcons other)
    {
      if (object.ReferenceEquals(null, other)) return false;
      if (object.ReferenceEquals(this, other)) return true;
      // The static object.Equals(a, b) used here handles references and nulls first and then
      // defers to a.Equals(b), so Icon's own equality decides each field; the && chain stops at
      // the first mismatch.
      return Equals(IgnoreAction, other.IgnoreAction) && Equals(UnignoreAction, other.UnignoreAction) && Equals(ShowIgnoredToggle, other.ShowIgnoredToggle) && Equals(PauseAction, other.PauseAction) && Equals(ContinueAction, other.ContinueAction) && Equals(DisableAction, other.DisableAction) && Equals(EnableAction, other.EnableAction) && Equals(ReanalyzeErrorsAction, other.ReanalyzeErrorsAction) && Equals(ReanalyzeAllAction, other.ReanalyzeAllAction) && Equals(ToolWindow, other.ToolWindow);
    }
    /// <summary>
    /// Folds the fields in order with hash = hash * 397 ^ field inside unchecked, so overflow wraps
    /// instead of throwing. With only two fields hashing to 1 and 2 the result would be
    /// (0*397^1)*397^2 = 399, while swapping them gives 2*397^1 = 795, so the result depends on
    /// field order.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        hash = (hash * 397) ^ IgnoreAction.GetHashCode();
        hash = (hash * 397) ^ UnignoreAction.GetHashCode();
        hash = (hash * 397) ^ ShowIgnoredToggle.GetHashCode();
        hash = (hash * 397) ^ PauseAction.GetHashCode();
        hash = (hash * 397) ^ ContinueAction.GetHashCode();
        hash = (hash * 397) ^ DisableAction.GetHashCode();
        hash = (hash * 397) ^ EnableAction.GetHashCode();
        hash = (hash * 397) ^ ReanalyzeErrorsAction.GetHashCode();
        hash = (hash * 397) ^ ReanalyzeAllAction.GetHashCode();
        hash = (hash * 397) ^ ToolWindow.GetHashCode();
        return hash;
      }
    }
    /// <summary>
    /// Prints a header line, one indented "name = value" line per field, then a closing parenthesis
    /// with no trailing newline so the caller decides what follows.
    /// </summary>
    public void Print(PrettyPrinter printer)
    {
      printer.Println("SolutionAnalysisIcons (");
      // The cookie returned by IndentCookie is disposed at the end of the using block, which ends
      // the extra indentation before the closing parenthesis is printed.
      using (printer.IndentCookie())
      {
        printer.Print("ignoreAction = "); IgnoreAction.PrintEx(printer); printer.Println();
        printer.Print("unignoreAction = "); UnignoreAction.PrintEx(printer); printer.Println();
        printer.Print("showIgnoredToggle = "); ShowIgnoredToggle.PrintEx(printer); printer.Println();
        printer.Print("pauseAction = "); PauseAction.PrintEx(printer); printer.Println();
        printer.Print("continueAction = "); ContinueAction.PrintEx(printer); printer.Println();
        printer.Print("disableAction = "); DisableAction.PrintEx(printer); printer.Println();
        printer.Print("enableAction = "); EnableAction.PrintEx(printer); printer.Println();
        printer.Print("reanalyzeErrorsAction = "); ReanalyzeErrorsAction.PrintEx(printer); printer.Println();
        printer.Print("reanalyzeAllAction = "); ReanalyzeAllAction.PrintEx(printer); printer.Println();
        printer.Print("toolWindow = "); ToolWindow.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
  }
}
