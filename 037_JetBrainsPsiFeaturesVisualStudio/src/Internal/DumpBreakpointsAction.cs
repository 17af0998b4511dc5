/*
 * Writes a Markdown report of the debugger breakpoints exposed by the solution's EnvDTE wrapper
 * into a dump opened through Dumper.DumpToNotepad. The action is offered only when the data
 * context carries a solution. Execute walks the breakpoint collection and numbers each breakpoint
 * from zero. DumpBreakpoint then prints its properties and recurses into its children, adding four
 * spaces of indent per nesting level.
 */
using System.IO;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Util.Logging;
using JetBrains.VsIntegration.Shell.EnvDte;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Internal
{
    [Action("DumpBreakpoints", "Dump Breakpoints")]
    public class DumpBreakpointsAction : IExecutableAction, IInsertLast<InternalDumpMenu>
    {
        public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            // Execute resolves the debugger through a solution component, so the action is
            // available only when a solution is present.
            return context.GetData(ProjectModelDataConstants.SOLUTION) != null;
        }

        public void Execute(IDataContext context, DelegateExecute nextExecute)
        {
            var solution = context.GetData(ProjectModelDataConstants.SOLUTION);

            Dumper.DumpToNotepad(w =>
            {
                var debugger = solution.GetComponent<IEnvDteWrapper>().Debugger;
                var breakpoints = debugger.Breakpoints;
                var i = 0;
                foreach (var b in breakpoints)
                {
                    // The post-increment numbers breakpoints 0, 1, 2 in enumeration order.
                    var idx = i++;
                    DumpBreakpoint(w, idx, b);
                }
            }, ".md");
        }

        /// <summary>
        /// Writes one breakpoint as a heading plus bullet lines, each prefixed by indent spaces,
        /// then a children section, recursing depth-first into each child.
        /// </summary>
        private static void DumpBreakpoint(StreamWriter w, int number, IEnvDteBreakpoint b, int indent = 0)
        {
            var ind = new string(' ', indent);
            w.WriteLine($"{ind}# Breakpoint #{number} {b.Name}");
            w.WriteLine($"{ind}* GetHashCode {b.GetHashCode()}");
            w.WriteLine($"{ind}* Type = {b.Type}");
            w.WriteLine($"{ind}* LocationType = {b.LocationType}");
            w.WriteLine($"{ind}* FunctionName = {b.FunctionName} ({b.FunctionLineOffset}:{b.FunctionColumnOffset})");
            w.WriteLine($"{ind}* File = {b.File} ({b.FileLine}:{b.FileColumn})");
            w.WriteLine($"{ind}* ConditionType = {b.ConditionType} ({b.Condition})");
            w.WriteLine($"{ind}* Language = {b.Language}");
            w.WriteLine($"{ind}* HitCountType = {b.HitCountType}, count = {b.HitCountTarget}");
            w.WriteLine($"{ind}* Enabled = {b.Enabled}");
            w.WriteLine($"{ind}* Tag = {b.Tag}");
            w.WriteLine($"{ind}* CurrentHits = {b.CurrentHits}");
            // The Program, Process, Macro and FilterBy lines are written inside
            // Logger.CatchSilent. If a getter throws, the exception is swallowed and only that
            // line is missing from the dump.
            Logger.CatchSilent(() => w.WriteLine($"{ind}* Program = {b.Program}"));
            Logger.CatchSilent(() => w.WriteLine($"{ind}* Process = {b.Process}"));
            w.WriteLine($"{ind}* BreakWhenHit = {b.BreakWhenHit}");
            w.WriteLine($"{ind}* Message = {b.Message}");
            Logger.CatchSilent(() => w.WriteLine($"{ind}* Macro = {b.Macro}"));
            Logger.CatchSilent(() => w.WriteLine($"{ind}* FilterBy = {b.FilterBy}"));
            w.WriteLine();
            // Children are materialized once, so the empty check and the loop both see the same
            // set.
            var children = b.Children.ToList();
            if (children.Count == 0)
                w.WriteLine("##Children: None");
            else
            {
                // The children header is written without the indent prefix. Every child is
                // numbered 0 and gets four more spaces of indent than its parent.
                w.WriteLine("##Children: ");
                foreach (var child in children)
                    DumpBreakpoint(w, 0, child, indent + 4);
            }

            w.WriteLine();
        }
    }
}
