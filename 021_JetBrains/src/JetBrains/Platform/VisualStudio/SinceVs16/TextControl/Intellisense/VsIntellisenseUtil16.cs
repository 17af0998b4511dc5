/*
 * Extension helpers for Visual Studio async completion sessions: a per-session lifetime that ends
 * when the session is dismissed, plus readable text for logs. GetSessionLifetime caches one
 * lifetime in the session's property bag, nested under the text view's lifetime, so repeated calls
 * share it. TraceSession and GetReadableName both read the content type through
 * TryGetSessionContentType, which looks in the same property bag under the IContentType type key.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl.Intellisense;
using JetBrains.Util;
using JetBrains.Util.dataStructures;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.Platform.VisualStudio.SinceVs16.TextControl.Intellisense
{
  public static class VsIntellisenseUtil16
  {
    public static Lifetime GetSessionLifetime([NotNull] this IAsyncCompletionSession session)
    {
      if (session == null) throw new ArgumentNullException(nameof(session));
      // The factory runs once per session and later calls get the cached value, so only one
      // Dismissed handler is ever attached; Lifetime is wrapped in Boxed because the property
      // collection stores reference types.
      return session.Properties.GetOrCreateSingletonProperty(() =>
      {
        // As a child of the text view lifetime, it also ends when the view's lifetime ends, even
        // if Dismissed never fires.
        var lifetimeDefinition = Lifetime.Define(session.TextView.GetTextViewLifetime(), nameof(GetSessionLifetime), definition =>
        {
          session.Dismissed += (_, __) =>
          {
            definition.Terminate();
          };
        });

        return new Boxed<Lifetime>(lifetimeDefinition.Lifetime);
      }).Value;
    }

    [PublicAPI]
    public static void TraceSession(
      IAsyncCompletionSession session,
      ILogger logger,
      LoggingLevel logLevel = LoggingLevel.TRACE)
    {
      // Returns before any string is built when the level is disabled.
      if (!logger.IsEnabled(logLevel)) return;

      logger.CatchIgnore(() =>
      {
        var contentTypeName = TryGetSessionContentType(session)?.TypeName ?? "<none>";

        var applicableToSpanText = StringUtil.GetStringOrErrorMessage(() => session.ApplicableToSpan);

        logger.Log(logLevel,
          $"Session {StringUtil.GenerateRandomNameForObject(session)}. SessionContentType: {contentTypeName}. TextView: {session.TextView.GetReadableName()}. " +
          $"Dismissed: {session.IsDismissed}. ApplicableToSpan: {applicableToSpanText}, FQN: {session.GetType().AssemblyQualifiedName}");

        session.DumpProperties(logger, logLevel);
      });
    }

    [CanBeNull]
    public static IContentType TryGetSessionContentType([NotNull] IAsyncCompletionSession session)
    {
      // The key is the IContentType Type object itself; a missing entry gives null.
      if (!session.Properties.TryGetProperty(typeof (IContentType), out object contentType))
        return null;

      // A stored value of any other type also yields null.
      return contentType as IContentType;
    }

    [NotNull]
    public static string GetReadableName([CanBeNull] this IAsyncCompletionSession session)
    {
      if (session == null)
        return "<null>";

      var contentType = TryGetSessionContentType(session);
      // Produces text such as "name(SessionTypeName,<no-content-type>)" when the session has no
      // content type property.
      return $"{StringUtil.GenerateRandomNameForObject(session)}({session.GetType().Name},{contentType?.TypeName ?? "<no-content-type>"})";
    }
  }
}
