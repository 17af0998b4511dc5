/*
 * Plays Visual Studio's shell debugger in memory for the tests. VisualStudio serves itself as
 * SVsShellDebugger and keeps lists of mode, breakpoint and debug-event listeners; Stop sets its
 * current Frame and sends a synchronous stop event to each callback with a Thread whose one frame
 * is that Frame. Frame parses only the exact texts in its Expressions dictionary and logs the
 * flags of each evaluation. Value gives a property tree whose children are enumerated in pages,
 * and Frames enumerates frame infos. Tests set the public fields (Frame, Stack, Module, Statement,
 * AddressMin/AddressMax, Text, IsError) directly before the code under test reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.IDE.Debugger;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Platform.VisualStudio.SinceVs10.Zones;
using JetBrains.VsIntegration.Zones;
using JetBrains.Application.BuildScript.Application.Zones;
using Microsoft.VisualStudio.Debugger.Interop;
using Microsoft.VisualStudio.Debugger.Interop.Internal;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  /// <summary>The zones that Visual Studio as the host turns on: its text controls, debugger, navigation and features.</summary>
  public interface IVisualStudioHostZone : IVsTextControlsZone, IDebuggerZone, IVsDebuggerZone, ISinceVs10FrontEnvZone, NavigationZone, PsiFeaturesImplZone
  {
  }

  /// <summary>Visual Studio as the host: its service provider, whose shell debugger is stopped in one frame.</summary>
  public sealed class VisualStudio : IServiceProvider, IDebuggerInternal, IVsDebugger, IBreakpointManager
  {
    /// <summary>
    /// Sinks added by AdviseDebuggerEvents.
    /// </summary>
    private readonly List<IVsDebuggerEvents> myModeEvents = new List<IVsDebuggerEvents>();

    /// <summary>The debugger's mode changes: each listener advised is told.</summary>
    public void ChangeMode(DBGMODE mode)
    {
      // Loops over a copy, so a listener that advises or unadvises during OnModeChange does not
      // change the list being enumerated, which would throw.
      foreach (var events in myModeEvents.ToList())
        events.OnModeChange(mode);
    }

    /// <summary>The frames of the call stack of the thread stopped in, the innermost first; null when not stopped.</summary>
    public IEnumDebugFrameInfo2 Stack;

    /// <summary>
    /// Filled by AdviseEvents and emptied by UnadviseEvents; removing a listener that is not in the
    /// list does nothing.
    /// </summary>
    private readonly List<IBreakpointEvents> myBreakpointEvents = new List<IBreakpointEvents>();

    public void AdviseEvents(IBreakpointEvents events) => myBreakpointEvents.Add(events);
    public void UnadviseEvents(IBreakpointEvents events) => myBreakpointEvents.Remove(events);

    /// <summary>The breakpoints changed: each listener advised is told.</summary>
    public void ChangeBreakpoints()
    {
      // Loops over a copy for the same reason as ChangeMode.
      foreach (var events in myBreakpointEvents.ToList())
        events.Changed();
    }

    /// <summary>
    /// The frame the debugger is stopped in, set by Stop or directly by a test, and returned as
    /// CurrentStackFrame.
    /// </summary>
    public Frame Frame;
    private readonly List<IDebugEventCallback2> myCallbacks = new List<IDebugEventCallback2>();

    /// <summary>
    /// Only SVsShellDebugger resolves, to this object; every other service type gives null.
    /// </summary>
    public object GetService(Type serviceType) => serviceType == typeof(SVsShellDebugger) ? this : null;

    /// <summary>The debugger stops in the frame at an event (an exception, a breakpoint): each callback advised is told.</summary>
    public void Stop(IDebugEvent2 debugEvent, Frame frame)
    {
      Frame = frame;
      // Event takes the interface id by ref, so it is held in a local.
      var iid = typeof(IDebugEvent2).GUID;
      // Each callback gets a new Thread over the frame and the event marked as a synchronous stop;
      // the engine, process and program arguments are null.
      foreach (var callback in myCallbacks.ToList())
        callback.Event(null, null, null, new Thread(frame), debugEvent, ref iid, (uint) enum_EVENTATTRIBUTES.EVENT_SYNC_STOP);
    }

    /// <summary>
    /// The cast throws InvalidCastException when the object is not an IDebugEventCallback2; both
    /// methods return 0 (S_OK).
    /// </summary>
    public int AdviseDebugEventCallback(object punkDebuggerEvents) { myCallbacks.Add((IDebugEventCallback2) punkDebuggerEvents); return 0; }
    public int UnadviseDebugEventCallback(object punkDebuggerEvents) { myCallbacks.Remove((IDebugEventCallback2) punkDebuggerEvents); return 0; }
    public int GetMode(DBGMODE[] pdbgmode) => throw new NotImplementedException();
    public int AdviseDebuggerEvents(IVsDebuggerEvents pSink, out uint pdwCookie)
    {
      myModeEvents.Add(pSink);
      // The cookie is the list's count after the add: the first sink gets 1, the second 2.
      pdwCookie = (uint) myModeEvents.Count;
      return 0;
    }

    public int UnadviseDebuggerEvents(uint dwCookie) => 0;
    public int GetDataTipValue(Microsoft.VisualStudio.TextManager.Interop.IVsTextLines pTextBuf, Microsoft.VisualStudio.TextManager.Interop.TextSpan[] pTS, string pszExpression, out string pbstrValue) => throw new NotImplementedException();
    public int QueryDebugTargetCommands(ref Guid guidCmdGroup, uint dwCmdId, out object punkDebuggerCmdTarget) => throw new NotImplementedException();
    public int InsertBreakpointByName(ref Guid guidLanguage, string pszCodeLocationText) => throw new NotImplementedException();
    public int RemoveBreakpointsByName(ref Guid guidLanguage, string pszCodeLocationText) => throw new NotImplementedException();
    public int ToggleBreakpointByName(ref Guid guidLanguage, string pszCodeLocationText) => throw new NotImplementedException();
    public int IsBreakpointOnName(ref Guid guidLanguage, string pszCodeLocationText, out int pfIsBreakpoint) => throw new NotImplementedException();
    public int ParseFileRedirection(string pszArgs, out string pbstrArgsProcessed, out IntPtr phStdInput, out IntPtr phStdOutput, out IntPtr phStdError) => throw new NotImplementedException();
    public int LaunchDebugTargets(uint cTargets, IntPtr rgDebugTargetInfo) => throw new NotImplementedException();
    public int GetSymbolPath(out string pbstrSymbolPath, out string pbstrSymbolCachePath) => throw new NotImplementedException();
    public int GetENCUpdate(out object ppUpdate) => throw new NotImplementedException();
    public int AllowEditsWhileDebugging(ref Guid guidLanguageService) => throw new NotImplementedException();
    public int QueryStatusForTextPos(VsTextPos[] pTextPos, ref Guid pguidCmdGroup, uint cCmds, Microsoft.VisualStudio.OLE.Interop.OLECMD[] prgCmds, IntPtr pCmdText) => throw new NotImplementedException();
    public int ExecCmdForTextPos(VsTextPos[] pTextPos, ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut) => throw new NotImplementedException();

    /// <summary>
    /// These members read the fields Frame and Stack, and CurrentProgram is null.
    /// </summary>
    public IDebugStackFrame2 CurrentStackFrame => Frame;
    public IBreakpointManager BreakpointManager => this;
    public IEnumDebugFrameInfo2 CurrentStack => Stack;
    public IDebugProgram2 CurrentProgram => null;
    /// <summary>
    /// The option methods return 1 (S_FALSE): the getters give null or 0, and the setters store
    /// nothing.
    /// </summary>
    public int GetDebuggerStringOption(DEBUGGER_STRING_OPTIONS option, out string value) { value = null; return 1; }
    public int SetDebuggerStringOption(DEBUGGER_STRING_OPTIONS option, string value) => 1;
    public int GetDebuggerOption(DEBUGGER_OPTIONS option, out uint value) { value = 0; return 1; }
    public int SetDebuggerOption(DEBUGGER_OPTIONS option, uint value) => 1;
    public int ShowVisualizer(DEBUG_PROPERTY_INFO[] data, uint visualizerId) => 1;
  }

  /// <summary>A stack frame of a method in a file: its locals, and the values of the expressions it can evaluate.</summary>
  public sealed class Frame : IDebugStackFrame2, IDebugExpressionContext2, IDebugDocumentContext2
  {
    /// <summary>
    /// Read by both GetName overloads for the function name, by the code context and by Thread's
    /// frame info.
    /// </summary>
    public readonly string Method;
    public readonly string File;
    /// <summary>
    /// A root Value with no name and no type, whose children are the locals passed to the
    /// constructor; GetDebugProperty returns it.
    /// </summary>
    public readonly Value Locals = new Value("", "");
    /// <summary>
    /// Keyed by the exact expression text with the default case-sensitive comparison; ParseText
    /// looks expressions up here.
    /// </summary>
    public readonly Dictionary<string, Value> Expressions = new Dictionary<string, Value>();
    /// <summary>
    /// The flags of each EvaluateSync, in call order, so a test can check for example whether
    /// EVAL_NOSIDEEFFECTS was set.
    /// </summary>
    public readonly List<enum_EVALFLAGS> Evaluations = new List<enum_EVALFLAGS>();

    public Frame(string method, string file, params Value[] locals)
    {
      Method = method;
      File = file;
      Locals.Children.AddRange(locals);
    }

    public int GetDebugProperty(out IDebugProperty2 ppProperty) { ppProperty = Locals; return 0; }
    public int GetName(out string pbstrName) { pbstrName = Method; return 0; }
    /// <summary>
    /// The frame is its own expression context and document context, so GetName with any gnType
    /// gives File.
    /// </summary>
    public int GetExpressionContext(out IDebugExpressionContext2 ppExprCxt) { ppExprCxt = this; return 0; }
    public int GetDocumentContext(out IDebugDocumentContext2 ppCxt) { ppCxt = this; return 0; }
    public int GetName(enum_GETNAME_TYPE gnType, out string pbstrFileName) { pbstrFileName = File; return 0; }

    /// <summary>
    /// Only a text that is a key in Expressions parses. Any other text gets the error "unknown", a
    /// null expression and the HRESULT E_FAIL; pichError is 0 either way.
    /// </summary>
    public int ParseText(string pszCode, enum_PARSEFLAGS dwFlags, uint nRadix, out IDebugExpression2 ppExpr, out string pbstrError, out uint pichError)
    {
      pichError = 0;
      pbstrError = Expressions.ContainsKey(pszCode) ? null : "unknown";
      ppExpr = Expressions.TryGetValue(pszCode, out var value) ? new Expression(this, value) : null;
      // 0x80004005 is above int.MaxValue, so the cast to int needs unchecked.
      return ppExpr == null ? unchecked((int) 0x80004005) : 0;
    }

    private sealed class Expression : IDebugExpression2
    {
      private readonly Frame myFrame;
      private readonly Value myValue;

      public Expression(Frame frame, Value value)
      {
        myFrame = frame;
        myValue = value;
      }

      public int EvaluateSync(enum_EVALFLAGS dwFlags, uint dwTimeout, IDebugEventCallback2 pExprCallback, out IDebugProperty2 ppResult)
      {
        // The flags are logged before the value is returned, so Evaluations counts every
        // evaluation; each call returns the same Value object.
        myFrame.Evaluations.Add(dwFlags);
        ppResult = myValue;
        return 0;
      }

      public int EvaluateAsync(enum_EVALFLAGS dwFlags, IDebugEventCallback2 pExprCallback) => throw new NotImplementedException();
      public int Abort() => throw new NotImplementedException();
    }

    /// <summary>The module of the frame's code; null for a frame of no code the debugger knows.</summary>
    public string Module;

    public int GetCodeContext(out IDebugCodeContext2 ppCodeCxt)
    {
      // Without a Module there is no code context, and the call fails with E_FAIL.
      ppCodeCxt = Module == null ? null : new CodeContext(this);
      return Module == null ? unchecked((int) 0x80004005) : 0;
    }

    /// <summary>The place of the frame's code: its function and module.</summary>
    private sealed class CodeContext : IDebugCodeContext2
    {
      private readonly Frame myFrame;

      public CodeContext(Frame frame) => myFrame = frame;

      public int GetInfo(enum_CONTEXT_INFO_FIELDS dwFields, CONTEXT_INFO[] pinfo)
      {
        // Fills only the first entry, with the function and module, whatever dwFields asks for.
        pinfo[0] = new CONTEXT_INFO {bstrFunction = myFrame.Method, bstrModuleUrl = myFrame.Module};
        return 0;
      }

      public int GetDocumentContext(out IDebugDocumentContext2 ppSrcCxt) => throw new NotImplementedException();
      public int GetLanguageInfo(ref string pbstrLanguage, ref Guid pguidLanguage) => throw new NotImplementedException();
      public int GetName(out string pbstrName) => throw new NotImplementedException();
      public int Add(ulong dwCount, out IDebugMemoryContext2 ppMemCxt) => throw new NotImplementedException();
      public int Subtract(ulong dwCount, out IDebugMemoryContext2 ppMemCxt) => throw new NotImplementedException();
      public int Compare(enum_CONTEXT_COMPARE Compare, IDebugMemoryContext2[] rgpMemoryContextSet, uint dwMemoryContextSetLen, out uint pdwMemoryContext) => throw new NotImplementedException();
    }
    public int GetInfo(enum_FRAMEINFO_FLAGS dwFieldSpec, uint nRadix, FRAMEINFO[] pFrameInfo) => throw new NotImplementedException();
    /// <summary>The frame's range of the physical stack.</summary>
    public ulong AddressMin, AddressMax;

    /// <summary>
    /// Returns the fields as set, 0 and 0 when a test leaves them alone.
    /// </summary>
    public int GetPhysicalStackRange(out ulong paddrMin, out ulong paddrMax)
    {
      paddrMin = AddressMin;
      paddrMax = AddressMax;
      return 0;
    }
    public int GetLanguageInfo(ref string pbstrLanguage, ref Guid pguidLanguage) => throw new NotImplementedException();
    public int EnumProperties(enum_DEBUGPROP_INFO_FLAGS dwFields, uint nRadix, ref Guid guidFilter, uint dwTimeout, out uint pcelt, out IEnumDebugPropertyInfo2 ppEnum) => throw new NotImplementedException();
    public int GetThread(out IDebugThread2 ppThread) => throw new NotImplementedException();
    public int GetDocument(out IDebugDocument2 ppDocument) => throw new NotImplementedException();
    public int EnumCodeContexts(out IEnumDebugCodeContexts2 ppEnumCodeCxts) => throw new NotImplementedException();
    /// <summary>The statement the frame stops at in its file: its start and end lines and columns, from 0.</summary>
    public (uint Line, uint Column, uint EndLine, uint EndColumn) Statement;

    /// <summary>
    /// Both positions come from Statement and count from 0; left unset, they are all zero.
    /// </summary>
    public int GetStatementRange(TEXT_POSITION[] pBegPosition, TEXT_POSITION[] pEndPosition)
    {
      pBegPosition[0] = new TEXT_POSITION {dwLine = Statement.Line, dwColumn = Statement.Column};
      pEndPosition[0] = new TEXT_POSITION {dwLine = Statement.EndLine, dwColumn = Statement.EndColumn};
      return 0;
    }
    public int GetSourceRange(TEXT_POSITION[] pBegPosition, TEXT_POSITION[] pEndPosition) => throw new NotImplementedException();
    public int Compare(enum_DOCCONTEXT_COMPARE Compare, IDebugDocumentContext2[] rgpDocContextSet, uint dwDocContextSetLen, out uint pdwDocContext) => throw new NotImplementedException();
    public int Seek(int nCount, out IDebugDocumentContext2 ppDocContext) => throw new NotImplementedException();
  }

  /// <summary>A thread stopped in a frame, its top one.</summary>
  public sealed class Thread : IDebugThread2
  {
    private readonly Frame myFrame;

    public Thread(Frame frame) => myFrame = frame;

    public int EnumFrameInfo(enum_FRAMEINFO_FLAGS dwFieldSpec, uint nRadix, out IEnumDebugFrameInfo2 ppEnum)
    {
      // Enumerates one frame info carrying the frame and its method name; the other FRAMEINFO
      // fields stay at their defaults whatever dwFieldSpec asks for.
      ppEnum = new Frames(new FRAMEINFO {m_pFrame = myFrame, m_bstrFuncName = myFrame.Method});
      return 0;
    }

    public int GetName(out string pbstrName) { pbstrName = "Main Thread"; return 0; }
    public int SetThreadName(string pszName) => throw new NotImplementedException();
    public int GetProgram(out IDebugProgram2 ppProgram) => throw new NotImplementedException();
    public int CanSetNextStatement(IDebugStackFrame2 pStackFrame, IDebugCodeContext2 pCodeContext) => throw new NotImplementedException();
    public int SetNextStatement(IDebugStackFrame2 pStackFrame, IDebugCodeContext2 pCodeContext) => throw new NotImplementedException();
    public int GetThreadId(out uint pdwThreadId) => throw new NotImplementedException();
    public int Suspend(out uint pdwSuspendCount) => throw new NotImplementedException();
    public int Resume(out uint pdwSuspendCount) => throw new NotImplementedException();
    public int GetThreadProperties(enum_THREADPROPERTY_FIELDS dwFields, THREADPROPERTIES[] ptp) => throw new NotImplementedException();
    public int GetLogicalThread(IDebugStackFrame2 pStackFrame, out IDebugLogicalThread2 ppLogicalThread) => throw new NotImplementedException();
  }

  /// <summary>The frames of a call stack, the innermost first.</summary>
  public sealed class Frames : IEnumDebugFrameInfo2
  {
    private readonly FRAMEINFO[] myFrames;
    /// <summary>
    /// Index of the next frame that Next hands out.
    /// </summary>
    private int myNext;

    public Frames(params FRAMEINFO[] frames) => myFrames = frames;

    public int GetCount(out uint pcelt) { pcelt = (uint) myFrames.Length; return 0; }
    public int Reset() { myNext = 0; return 0; }
    /// <summary>
    /// Moves forward with no bound and returns 0; past the end, Next fetches nothing.
    /// </summary>
    public int Skip(uint celt) { myNext += (int) celt; return 0; }

    public int Next(uint celt, FRAMEINFO[] rgelt, ref uint pceltFetched)
    {
      pceltFetched = 0;
      // Copies up to celt infos from the current position, returning 0 when it got all of them and
      // 1 (S_FALSE) when fewer. Worked: with one frame, Next(2) fetches 1 and returns 1.
      while (pceltFetched < celt && myNext < myFrames.Length)
        rgelt[pceltFetched++] = myFrames[myNext++];
      return pceltFetched == celt ? 0 : 1;
    }

    public int Clone(out IEnumDebugFrameInfo2 ppEnum) => throw new NotImplementedException();
  }

  /// <summary>A value the debugger shows: its name, type and text, and its children.</summary>
  public sealed class Value : IDebugProperty2
  {
    /// <summary>
    /// A value with any child is reported as expandable.
    /// </summary>
    public readonly List<Value> Children = new List<Value>();
    private readonly string myName;
    private readonly string myType;

    public Value(string name, string type, params Value[] children)
    {
      myName = name;
      myType = type;
      Children.AddRange(children);
    }

    /// <summary>The value's text, as the debugger shows it.</summary>
    public string Text = "";

    /// <summary>Whether the value's text is the error of its evaluation.</summary>
    public bool IsError;

    /// <summary>
    /// Built anew on each read. FullName repeats the name, and dwAttrib combines OBJ_IS_EXPANDABLE
    /// when there are children with VALUE_ERROR when IsError is set.
    /// </summary>
    private DEBUG_PROPERTY_INFO Info => new DEBUG_PROPERTY_INFO
    {
      bstrName = myName, bstrFullName = myName, bstrType = myType, bstrValue = Text, pProperty = this,
      dwAttrib = (Children.Count > 0 ? enum_DBG_ATTRIB_FLAGS.DBG_ATTRIB_OBJ_IS_EXPANDABLE : 0) | (IsError ? enum_DBG_ATTRIB_FLAGS.DBG_ATTRIB_VALUE_ERROR : 0)
    };

    public int GetPropertyInfo(enum_DEBUGPROP_INFO_FLAGS dwFields, uint dwRadix, uint dwTimeout, IDebugReference2[] rgpArgs, uint dwArgCount, DEBUG_PROPERTY_INFO[] pPropertyInfo)
    {
      // Fills only the first entry, whatever dwFields asks for.
      pPropertyInfo[0] = Info;
      return 0;
    }

    public int EnumChildren(enum_DEBUGPROP_INFO_FLAGS dwFields, uint dwRadix, ref Guid guidFilter, enum_DBG_ATTRIB_FLAGS dwAttribFilter, string pszNameFilter, uint dwTimeout, out IEnumDebugPropertyInfo2 ppEnum)
    {
      // Copies the children's infos at the time of the call, so later changes to Children do not
      // reach this enumerator.
      ppEnum = new Enumerator(Children.Select(child => child.Info).ToArray());
      return 0;
    }

    private sealed class Enumerator : IEnumDebugPropertyInfo2
    {
      private readonly DEBUG_PROPERTY_INFO[] myItems;
      private int myNext;

      public Enumerator(DEBUG_PROPERTY_INFO[] items) => myItems = items;

      public int GetCount(out uint pcelt) { pcelt = (uint) myItems.Length; return 0; }
      /// <summary>
      /// Returns 1 once the position passes the end: with 3 items, Skip(4) returns 1 while Skip(3)
      /// returns 0.
      /// </summary>
      public int Skip(uint celt) { myNext += (int) celt; return myNext <= myItems.Length ? 0 : 1; }
      public int Reset() { myNext = 0; return 0; }

      public int Next(uint celt, DEBUG_PROPERTY_INFO[] rgelt, out uint pceltFetched)
      {
        pceltFetched = 0;
        // Worked: for 250 children read in pages of 100, the calls fetch 100, 100 and then 50, and
        // the last returns 1.
        while (pceltFetched < celt && myNext < myItems.Length)
          rgelt[pceltFetched++] = myItems[myNext++];
        return pceltFetched == celt ? 0 : 1;
      }

      public int Clone(out IEnumDebugPropertyInfo2 ppEnum) => throw new NotImplementedException();
    }

    /// <summary>
    /// There is no memory context: null and 1.
    /// </summary>
    public int GetMemoryContext(out IDebugMemoryContext2 ppMemory) { ppMemory = null; return 1; }
    public int SetValueAsString(string pszValue, uint dwRadix, uint dwTimeout) => throw new NotImplementedException();
    public int SetValueAsReference(IDebugReference2[] rgpArgs, uint dwArgCount, IDebugReference2 pValue, uint dwTimeout) => throw new NotImplementedException();
    public int GetParent(out IDebugProperty2 ppParent) => throw new NotImplementedException();
    public int GetDerivedMostProperty(out IDebugProperty2 ppDerivedMost) => throw new NotImplementedException();
    public int GetMemoryBytes(out IDebugMemoryBytes2 ppMemoryBytes) => throw new NotImplementedException();
    public int GetSize(out uint pdwSize) => throw new NotImplementedException();
    public int GetReference(out IDebugReference2 ppReference) => throw new NotImplementedException();
    public int GetExtendedInfo(ref Guid guidExtendedInfo, out object pExtendedInfo) => throw new NotImplementedException();
  }
}
