/*
 * An internal menu action that writes a report on the current debugger stack frame through
 * Dumper.DumpToNotepad with the .md extension. It is enabled whenever the data context holds a
 * solution. The report gives the frame name, then the name, full name, type, value, attributes and
 * fields of each local, then the file name of the frame's document context.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagnostics;
using JetBrains.Interop.WinApi;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.UI.Interop;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Internal
{
  [Action("DumpDebuggerVariables", "Dump current callstack variables")]
  public class DumpDebuggerVariablesAction : IExecutableAction, IInsertLast<InternalDumpMenu>
  {
    public bool Update(IDataContext context, ActionPresentation presentation,
      DelegateUpdate nextUpdate)
    {
      return context.GetData(ProjectModelDataConstants.SOLUTION) != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      Dumper.DumpToNotepad(
        writer =>
        {
          // NotNull throws with this message when the wrapper has no current stack frame.
          var stackFrame = solution.GetComponent<VsDebuggerInternalWrapper>().CurrentStackFrame.NotNull("Current stack frame is not available");

          // A failed name lookup does not stop the dump; placeholder text is printed instead.
          if (HResultHelpers.FAILED(stackFrame.GetName(out var stackName)))
          {
            stackName = "Failed to obtain";
          }

          writer.WriteLine("Stack name: " + stackName);

          // Get the locals. Ask for 1000 of them (that should be enough)
          const enum_DEBUGPROP_INFO_FLAGS dwFields =
            enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_TYPE;
          var guid = EnumChildrenFiltersGuids.GuidFilterLocals;
          // By the IDebugStackFrame2.EnumProperties signature, 10 is the radix and 1000 the
          // timeout in milliseconds. Only the name and type fields are requested, so other fields
          // printed below may be empty.
          HResultHelpers.Assert(
            stackFrame.EnumProperties(dwFields, 10, ref guid, 1000, out var celtFetched, out var propertyInfos));

          // The array is sized from the count that EnumProperties reported, and Next fills up to
          // that many entries.
          var properties = new DEBUG_PROPERTY_INFO[celtFetched];
          uint fetchedDone;
          propertyInfos.Next(celtFetched, properties, out fetchedDone).
            AssertSucceeded("fetching properties failed");

          foreach (var property in properties)
          {
            writer.WriteLine("Property fetched: " + property.bstrName);

            writer.WriteLine("  bstrName = " + property.bstrName);
            writer.WriteLine("  bstrFullName = " + property.bstrFullName);
            writer.WriteLine("  bstrType = " + property.bstrType);
            writer.WriteLine("  bstrValue = " + property.bstrValue);
            writer.WriteLine($"  dwAttrib = {property.dwAttrib}");
            writer.WriteLine($"  dwFields = {property.dwFields}");
            writer.WriteLine();
          }

          writer.WriteLine();
          writer.WriteLine("Document context:");
          writer.WriteLine("====");
          // A failure here stops the dump with this message.
          stackFrame.GetDocumentContext(out var documentContext).AssertSucceeded("unable to ask for document context");

          documentContext.GetName(Microsoft.VisualStudio.Debugger.Interop.enum_GETNAME_TYPE.GN_FILENAME, out var fp);

          writer.WriteLine("Document filepath: " + fp);
        },
        ".md");
    }
  }
}
