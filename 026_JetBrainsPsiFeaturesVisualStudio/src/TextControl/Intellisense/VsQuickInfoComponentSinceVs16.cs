/*
 * Extends the VS15 quick info component to recognize VS16 ContainerElement tooltip content and to
 * trace-log it. A ContainerElement whose children are all strings is treated as a squiggle (error)
 * tip, and any other ContainerElement as quick info. Other item kinds go to the base rules.
 * Logging adds a nested tree dump for the whole item list and a compact row dump for single items.
 * Both dump helpers swallow exceptions, so logging cannot break the tooltip session.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.VisualStudio.Text.Adornments;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.TextControl.Intellisense;
using JetBrains.PsiFeatures.VisualStudio.SinceVs15.TextControl.Intellisense;
using JetBrains.MelbeTra.Feature.Services;
using JetBrains.Reflection;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.VsIntegration.TextControl;
using JetBrains.Util.Special;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.TextControl.Intellisense
{
  [SolutionComponent]
  public class VsQuickInfoComponentSinceVs16 : VsQuickInfoComponentSinceVs15
  {
    [NotNull] private readonly ILogger mySinceVs16Logger;

    public VsQuickInfoComponentSinceVs16(Lifetime lifetime, ISettingsStore settingsStore,
      IDocumentMarkupManager documentMarkupManager, [NotNull] IEnumerable<IQuickInfoContentProvider> providers, IShellLocks locks,
      [NotNull] ILogger logger, ILazy<VsDocumentInSyncMoments> docinsync) : base(lifetime, settingsStore, documentMarkupManager, locks, providers, docinsync)
    {
      mySinceVs16Logger = logger;
    }

    protected override bool IsVsQuickInfo(object item, string contentType)
    {
      // Complements IsVsSquiggleTip for containers. For example, a container holding only the
      // string "; expected" is a squiggle tip and not quick info, while one holding a
      // ClassifiedTextElement is quick info. All returns true on an empty Elements list, so an
      // empty container counts as a squiggle tip.
      if (item is ContainerElement)
        return !IsVsSquiggleTip(item, contentType);

      return base.IsVsQuickInfo(item, contentType);
    }

    protected override bool IsVsSquiggleTip(object item, string contentType)
    {
      if (item is ContainerElement containerElement)
        return containerElement.Elements.All(element => element is string);

      return base.IsVsSquiggleTip(item, contentType);
    }

    protected override void LogVsQuickInfoItems(string prefix, [NotNull] IList<object> sessionItems)
    {
      // The trace check comes before OfType/ToList, so nothing is collected when tracing is off.
      if (mySinceVs16Logger.IsTraceEnabled())
      {
        var containerElements = sessionItems.OfType<ContainerElement>().ToList();
        if (containerElements.Count > 0)
        {
          mySinceVs16Logger.Trace($"{prefix} VS16+ container elements: {containerElements.Count}");
          foreach (var containerElement in containerElements)
            DumpContainerElementsTree(mySinceVs16Logger, containerElement);
        }
      }

      // Base logging still runs for every item, containers included, after the tree dump.
      base.LogVsQuickInfoItems(prefix, sessionItems);
    }

    protected override void LogVsQuickInfoItem(string prefix, [NotNull] object item)
    {
      if (!ourLogger.IsTraceEnabled())
        return;

      if (item is ContainerElement containerElement)
      {
        // Containers get only the compact dump; the base item logging is skipped for them.
        DumpContainerElementsCompact(prefix, containerElement);
        return;
      }

      base.LogVsQuickInfoItem(prefix, item);
    }

    /// <summary>
    /// Writes a header line, then rows indented by spaces equal to the prefix length. A Stacked
    /// container flushes a row after each child, while a non-stacked one accumulates its children
    /// on one row. Nested containers share the same buffer, and each inner call flushes its
    /// remainder when it finishes. For example, prefix "QI:" and a non-stacked container with an
    /// image and the text "int x" give the row "    {image} “int x”".
    /// </summary>
    private void DumpContainerElementsCompact(string prefix, ContainerElement containerElement)
    {
      try
      {
        ourLogger.Trace($"{prefix} VS ContainerElement");
        var indentStr = new string(' ', prefix.Length);
        var sb = new StringBuilder(indentStr);

        // Rows holding only the indent are dropped, and the buffer is reset to the indent for the
        // next row.
        void WriteLineToLog()
        {
          var str = sb.ToString();
          if (!str.IsNullOrWhitespace())
            ourLogger.Trace(str);
          sb.Clear();
          sb.Append(indentStr);
        }

        void DumpContainerElements(ContainerElement element)
        {
          // The Stacked flag is tested as a bit within the style mask.
          var dumpContainerElementsOnNewLine = (element.Style & ContainerElementStyle.Stacked) == ContainerElementStyle.Stacked;
          foreach (var childElement in element.Elements)
          {
            switch (childElement)
            {
              case ContainerElement childContainerElement:
                DumpContainerElements(childContainerElement);
                break;

              case ImageElement _:
                sb.Append(" {image}");
                break;

              case ClassifiedTextElement classifiedTextElement:
                sb.Append(" “");
                foreach (var run in classifiedTextElement.Runs)
                  sb.Append(run.Text.ReplaceNewLines("\\n"));
                sb.Append("”");
                break;

              case null:
                break;

              case string text:
                sb.Append(" String: “" + text + "”");
                break;

              default:
                var type = childElement.GetType();
                sb.Append($" {type.Name}: “{childElement}” ({type.AssemblyQualifiedName})");
                break;
            }

            if (dumpContainerElementsOnNewLine)
              WriteLineToLog();
          }
          // Flushes what a non-stacked container accumulated. Stacked ones have already flushed,
          // so this usually writes nothing.
          WriteLineToLog();
        }

        DumpContainerElements(containerElement);
      }
      catch
      {
        // Ignore
      }
    }

    [UsedImplicitly]
    private static void DumpContainerElementsTree([NotNull] ILogger logger, [NotNull] ContainerElement element, int indent = 0)
    {
      try
      {
        // MelbeTra disable once ConditionIsAlwaysTrueOrFalse
        if (!logger.IsTraceEnabled())
          return;

        var indentStr = new string(' ', indent * 2);
        logger.Trace($"{indentStr}ContainerElement {element.Style} " + "{");

        foreach (var childElement in element.Elements)
        {
          switch (childElement)
          {
            case ContainerElement childContainerElement:
              DumpContainerElementsTree(logger, childContainerElement, indent + 1);
              break;

            case ImageElement imageElement:
              // The automation name is quoted only when it is present.
              if (imageElement.AutomationName.IsNullOrEmpty())
                logger.Trace($"{indentStr}  ImageElement ({imageElement.ImageId})");
              else
                logger.Trace($"{indentStr}  ImageElement {imageElement.AutomationName.QuoteIfNeeded()} ({imageElement.ImageId})");
              break;

            case ClassifiedTextElement classifiedTextElement:
              logger.Trace($"{indentStr}  ClassifiedTextElement " + "{");

              foreach (var run in classifiedTextElement.Runs)
              {
                var builder = new StringBuilder();
                builder.Append(run.ClassificationTypeName + ": “" + run.Text.ReplaceNewLines("\\n") + "”");

                // These run members are read by name with OnError.Ignore, so runs lacking them
                // simply omit those parts of the line.
                var runStyle = run.GetDynamicFieldOrProperty("Style", OnError.Ignore);
                if (runStyle != null)
                  builder.Append($", Style: {runStyle}");

                var runNavigationAction = run.GetDynamicFieldOrProperty("NavigationAction", OnError.Ignore);
                if (runNavigationAction != null)
                  builder.Append(", HasNavigationAction");

                var runMarkerTagType = run.GetDynamicFieldOrProperty("MarkerTagType", OnError.Ignore);
                if (runMarkerTagType != null)
                  builder.Append($", MarkerTagType: {runMarkerTagType}");

                var tooltip = run.GetDynamicFieldOrProperty("Tooltip", OnError.Ignore);
                if (tooltip != null)
                  builder.Append($", Tooltip: “{tooltip}”");

                logger.Trace($"{indentStr}    {builder}");
              }

              logger.Trace($"{indentStr}  " + "}");
              break;

            case null:
              logger.Trace($"{indentStr}  <null>");
              break;

            default:
              logger.Trace($"{indentStr}  “{childElement}” ({childElement.GetType().AssemblyQualifiedName})");
              break;
          }
        }

        logger.Trace($"{indentStr}" + "}");
      }
      catch
      {
        // Ignore
      }
    }
  }

  /// <summary>
  /// Components in this namespace are declared to require ICodeEditingZone.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<ICodeEditingZone>
  {
  }
}
