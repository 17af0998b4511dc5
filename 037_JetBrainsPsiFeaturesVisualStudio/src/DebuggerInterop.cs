/*
 * Answers, over the Rd protocol, what type an expression has at the debugger's current stack
 * frame. QueryExpressionsType first requires the caller's document path to end with the frame's
 * file name. For a name without a dot, it then searches the children of a property built from the
 * frame. If no child matches and evaluation is allowed, it parses and evaluates the expression
 * through the frame's expression context. Type strings from either route pass through
 * NormalizeTypeName, and any failed precondition yields null. GetAllowImplicitEvaluation only
 * reports the stored debugger setting.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;
using JetBrains.PsiFeatures.VisualStudio.Protocol.Frontend.Debugger;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.MelbeTra.Feature.Services.Debugger;
using JetBrains.Rd;
using JetBrains.Rd.Reflection;
using JetBrains.Threading;
using JetBrains.UI.Interop;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
    [RdExt]
    [ShellComponent(Instantiation.DemandAnyThread)]
    public class DebuggerInterop : MultiThreadInitRdExtReflectionBindableBase, IVsDebuggerInterop
    {
        private static readonly ILogger ourLog = Logger.GetLogger<DebuggerInterop>();

        /// <summary>
        /// Timeout in milliseconds, passed to both the synchronous evaluation and the property-info
        /// query.
        /// </summary>
        private const int DebuggerQueryTimeout = 1000;

        private readonly VsDebuggerInternalWrapper myVSDebugger;
        private readonly VsDebuggerSettings myDebuggerSettings;
        private readonly ISettingsStore mySettings;

        public DebuggerInterop(Lifetime lifetime, RdShell rd, VsDebuggerInternalWrapper vsDebugger, VsDebuggerSettings debuggerSettings, ISettingsStore settings)
            : base(lifetime, rd)
        {
            myVSDebugger = vsDebugger;
            myDebuggerSettings = debuggerSettings;
            mySettings = settings;
        }

        public string QueryExpressionsType(string expression, bool allowExpressionEvaluation, bool allowSideEffects, string documentLocation)
        {
            ourLog.Trace("Quering expression type for an expression {0} (sideEffects = {1}, evaluation = {2})", expression, allowSideEffects, allowExpressionEvaluation);

            // With no current frame, for example when the debuggee is running, there is nothing to
            // inspect, so null is returned.
            var debugStackFrame = myVSDebugger.CurrentStackFrame;
            if (debugStackFrame == null)
            {
                ourLog.Trace("Current stack frame is not available, skipping");
                return null;
            }

            if (documentLocation != null)
            {
                HResults.AssertSucceeded(debugStackFrame.GetDocumentContext(out var documentContext), "Unable to query document context");
                HResults.AssertSucceeded(documentContext.GetName(enum_GETNAME_TYPE.GN_FILENAME, out var documentName), "Unable to query document path");

                // A suffix match lets a caller pass a longer path ending in the frame's file name.
                // The comparison is case-insensitive.
                if (!documentLocation.EndsWith(documentName, comparisonType: StringComparison.OrdinalIgnoreCase))
                {
                    ourLog.Trace("Provided documentLocation does not equal to the document location of current frame");
                    ourLog.Trace("  query for: {0}", documentLocation);
                    ourLog.Trace("  current debugger context: {0}", documentName);
                    return null;
                }
            }

            // Only dot-free expressions are tried as local names: "x" is looked up among the
            // frame's children, while "x.Length" goes straight to evaluation.
            if (expression.IndexOf('.') == -1)
            {
                // Disposing this definition at the end of the block also disposes the temporary
                // property registered with its lifetime.
                using (var propertyLifetimeDefinition = new LifetimeDefinition())
                {
                    var debugProperty = DebugProperty2.CreateFromStackFrame(propertyLifetimeDefinition.Lifetime, debugStackFrame, allowSideEffects, mySettings.BindToContextTransient(ContextRange.ApplicationWide));
                    if (debugProperty == null)
                        return null;

                    propertyLifetimeDefinition.Lifetime.AddDispose(debugProperty);
                    debugProperty.BuildChildren();

                    foreach (DebugProperty2 child in debugProperty.GetChildren())
                    {
                        string name = child.GetName();
                        string type = child.GetTypeName();

                        ourLog.Trace($"  local variable found: name {name}, type: {type}");

                        // The match is exact and case-sensitive, and the first matching child
                        // wins; with no match, control falls through to evaluation.
                        if (StringComparer.Ordinal.Equals(name, expression))
                            return NormalizeTypeName(type);
                    }
                }
            }

            if (allowExpressionEvaluation)
            {
                HResults.AssertSucceeded(debugStackFrame.GetExpressionContext(out var debuggerExpressionContext), "Unable to get expression context");

                // The value 10 is the radix used for numeric literals while parsing.
                HResults.AssertSucceeded(debuggerExpressionContext.ParseText(expression, enum_PARSEFLAGS.PARSE_EXPRESSION,
                    10, out var debuggerExpression, out var errorMessage, out _), "Unable to parse expression: " + errorMessage);

                // When side effects are not allowed, EVAL_NOSIDEEFFECTS is added so the evaluator
                // must not run code that changes program state.
                enum_EVALFLAGS evalFlags = allowSideEffects
                    ? enum_EVALFLAGS.EVAL_RETURNVALUE
                    : enum_EVALFLAGS.EVAL_RETURNVALUE | enum_EVALFLAGS.EVAL_NOSIDEEFFECTS;

                HResults.AssertSucceeded(debuggerExpression.EvaluateSync(evalFlags, DebuggerQueryTimeout, null, out var debugProperty),
                    "Unable to evaluate expression.");

                // GetPropertyInfo fills a caller-supplied array, so a single slot is allocated for
                // the one result.
                var debugPropertyInfo = new DEBUG_PROPERTY_INFO[1];
                // Only the type field is requested, which is why only bstrType is read afterwards.
                HResults.AssertSucceeded(debugProperty.GetPropertyInfo(enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_TYPE, 10, DebuggerQueryTimeout, null, 0, debugPropertyInfo),
                    "Unable to query property info");

                string type = debugPropertyInfo[0].bstrType;

                ourLog.Trace("Expession evaluator result type: {0}", type);
                return NormalizeTypeName(type);
            }

            // Reached when the name was not a matching local and evaluation was disallowed.
            return null;
        }

        public bool GetAllowImplicitEvaluation()
        {
            return myDebuggerSettings.AllowImplicitFunctionEvaluation;
        }

        [ContractAnnotation("bstrType:null=>null")]
        private static string NormalizeTypeName([CanBeNull] string bstrType)
        {
            // Null or empty input is returned unchanged, which the contract annotation above
            // expresses for null.
            if (string.IsNullOrEmpty(bstrType))
                return bstrType;

            var mangledTypeArgument = bstrType;
            var firstOpen = mangledTypeArgument.IndexOf('{');
            // Both searches find the first brace of their kind: "Foo{A}{B}" yields "A", and
            // "List{int}" yields "int".
            var lastClose = mangledTypeArgument.IndexOf('}');

            if (firstOpen != -1 && lastClose != -1 && lastClose > firstOpen)
                return mangledTypeArgument.Substring(firstOpen + 1, lastClose - firstOpen - 1);
            // A string with no braces at all is already a plain type name; one with unmatched or
            // reversed braces falls through to null.
            if (firstOpen == -1 && lastClose == -1)
                return bstrType;

            return null;
        }
    }

}
