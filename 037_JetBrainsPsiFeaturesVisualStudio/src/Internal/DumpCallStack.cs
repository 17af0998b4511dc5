/*
 * Dumps the paused debugger's current call stack as text through Dumper.DumpToNotepad. It takes
 * the frame enumerator from VsDebuggerInternalWrapper, fetches all frames with a single Next call
 * into a FRAMEINFO array, and prints each frame's fields. When a frame object is present, it also
 * prints the frame's name, file path, code-context infos, document name, and source and statement
 * ranges. Each of these secondary lookups runs in its own Logger catch wrapper, so one failing
 * lookup prints "error" or nothing while the rest of the frame still prints. The document context
 * obtained in the file-path lookup is reused by the later lookups, so their order matters.
 */
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Diagnostics;
using JetBrains.Interop.WinApi;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Internal
{
    [Action("DumpCallStack", "Dump current CallStack")]
    public class DumpCallStack : IExecutableAction, IInsertLast<InternalDumpMenu>
    {
        public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            // Execute needs the solution to resolve the debugger wrapper, so the action is enabled
            // only when one is present.
            return context.GetData(ProjectModelDataConstants.SOLUTION) != null;
        }

        public void Execute(IDataContext context, DelegateExecute nextExecute)
        {
            var solution = context.GetData(ProjectModelDataConstants.SOLUTION);

            Dumper.DumpToNotepad(w =>
            {
                // CurrentStack is null outside a paused debug session, and NotNull then stops the
                // action with the given message.
                var currentStack = solution.GetComponent<VsDebuggerInternalWrapper>().CurrentStack
                    .NotNull("Current stack is null. Execute this action in debug mode when paused.");
                // A failing HRESULT from GetCount or Reset aborts the dump. Reset rewinds the
                // enumerator so that Next starts from the first frame.
                HResultHelpers.Assert(currentStack.GetCount(out var count));
                HResultHelpers.Assert(currentStack.Reset());
                // The array has count slots, and pceltFetched reports how many Next actually
                // filled. The loop runs over the whole array, so any unfilled slot prints as a
                // default FRAMEINFO with a null m_pFrame.
                var array = new FRAMEINFO[count];
                uint pceltFetched = 0;
                currentStack.Next(count, array, ref pceltFetched);
                w.WriteLine("Fetched {0} frames:", pceltFetched);
                w.WriteLine("-----");
                w.WriteLine();
                for (var i = 0; i < array.Length; i++)
                {
                    var frameInfo = array[i];
                    w.WriteLine("Frame info: {0}", i);
                    // The label is left-aligned in a 17-character field, e.g. "m_addrMin:" (10
                    // chars) gets 7 pad spaces before the two separator spaces. Trim then strips
                    // both the leading two spaces and any trailing padding left by an empty value,
                    // so these lines begin with "*".
                    w.WriteLine($"  * {"m_dwValidFields:",-17}  {frameInfo.m_dwValidFields}".Trim());
                    w.WriteLine($"  * {"m_bstrFuncName:",-17}  {frameInfo.m_bstrFuncName}".Trim());
                    w.WriteLine($"  * {"m_bstrReturnType:",-17}  {frameInfo.m_bstrReturnType}".Trim());
                    w.WriteLine($"  * {"m_bstrArgs:",-17}  {frameInfo.m_bstrArgs}".Trim());
                    w.WriteLine($"  * {"m_bstrLanguage:",-17}  {frameInfo.m_bstrLanguage}".Trim());
                    w.WriteLine($"  * {"m_bstrModule:",-17}  {frameInfo.m_bstrModule}".Trim());
                    w.WriteLine($"  * {"m_addrMin:",-17}  {frameInfo.m_addrMin}".Trim());
                    w.WriteLine($"  * {"m_addrMax:",-17}  {frameInfo.m_addrMax}".Trim());
                    w.WriteLine($"  * {"m_pModule:",-17}  {frameInfo.m_pModule}".Trim());
                    w.WriteLine($"  * {"m_fHasDebugInfo:",-17}  {frameInfo.m_fHasDebugInfo}".Trim());
                    w.WriteLine($"  * {"m_fStaleCode:",-17}  {frameInfo.m_fStaleCode}".Trim());
                    w.WriteLine($"  * {"m_dwFlags:",-17}  {frameInfo.m_dwFlags}".Trim());
                    if (frameInfo.m_pFrame == null)
                        w.WriteLine("m_pFrame: null");
                    else
                    {
                        var frame = frameInfo.m_pFrame;
                        w.WriteLine("m_pFrame:");
                        frame.GetName(out var name);
                        w.WriteLine("  * name: {0}", name);
                        // docContext is assigned inside the file-path lambda below. The
                        // document-context and range lookups that follow read this same variable.
                        IDebugDocumentContext2 docContext = null!;
                        w.WriteLine("  * file path: {0}",
                            Logger.CatchSilent<string>(() =>
                            {
                                // Both Asserts throw on failure, and CatchSilent then prints
                                // "error" as the file path.
                                HResultHelpers.Assert(frame.GetDocumentContext(out docContext), "frame.GetDocumentContext");
                                HResultHelpers.Assert(docContext.GetName(Microsoft.VisualStudio.Debugger.Interop.enum_GETNAME_TYPE.GN_FILENAME, out var filePath), "docContext.GetName");
                                return filePath;
                            }, "error"));
                        // A failure here is handled by Logger.Catch with no fallback text, so no
                        // info lines are written for this frame.
                        Logger.Catch(() =>
                        {
                            HResultHelpers.Assert(frame.GetCodeContext(out var codeContext));
                            // GetInfo fills a two-slot buffer. Any slot left equal to
                            // default(CONTEXT_INFO) is skipped below, so only populated entries
                            // are printed.
                            var infos = new CONTEXT_INFO[2];
                            HResultHelpers.Assert(codeContext.GetInfo(enum_CONTEXT_INFO_FIELDS.CIF_ALLFIELDS, infos));
                            foreach (var info in infos)
                            {
                                if (info.Equals(default(CONTEXT_INFO)))
                                    continue;
                                w.WriteLine("  * info.bstrFunction: {0}", info.bstrFunction);
                                w.WriteLine("  * info.bstrAddress: {0}", info.bstrAddress);
                                w.WriteLine("  * info.posFunctionOffset: line: {0} col: {1}", info.posFunctionOffset.dwLine, info.posFunctionOffset.dwColumn);
                                w.WriteLine("  * info.bstrModuleUrl: {0}", info.bstrModuleUrl);
                            }
                        });
                        w.WriteLine("  * document context: {0}", Logger.CatchIgnore(() =>
                        {
                            docContext.GetDocument(out var doc);
                            if (doc == null)
                                return "debug document null";
                            // This reuses the name variable, overwriting the frame name that was
                            // already written.
                            doc.GetName(Microsoft.VisualStudio.Debugger.Interop.enum_GETNAME_TYPE.GN_FILENAME, out name);
                            return name;
                        }, "error"));
                        w.WriteLine("  * source range: {0}", Logger.CatchIgnore(() =>
                        {
                            // The interop signatures take one-element arrays as output buffers, so
                            // the positions are read back from index 0.
                            var start = new TEXT_POSITION[1];
                            var end = new TEXT_POSITION[1];
                            docContext.GetSourceRange(start, end);
                            return $"{start[0].dwLine}:{start[0].dwColumn} - {end[0].dwLine}:{end[0].dwColumn}";
                        }, "error"));
                        w.WriteLine("  * statement range: {0}", Logger.CatchIgnore(() =>
                        {
                            var start = new TEXT_POSITION[1];
                            var end = new TEXT_POSITION[1];
                            docContext.GetStatementRange(start, end);
                            return $"{start[0].dwLine}:{start[0].dwColumn} - {end[0].dwLine}:{end[0].dwColumn}";
                        }, "error"));
                    }

                    w.WriteLine();
                }
            }, ".md");
        }
    }
}
