/*
 * Renders a model-backed, language-aware text editor as a WPF view. The renderer checks that the
 * model's language maps to a known file type. If it does, it builds an in-memory document, keeps
 * the document's text in step with the model's text property, and hosts a text-control view over
 * that document inside a grey border. A content presenter settles its layout once loaded. A static
 * helper swaps a document's highlighters for ones described by highlighter models.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Collections.Viewable;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Platform.UIInteractive.Ide.Controls;
using JetBrains.Platform.UIInteractive.Ide.Controls.Utils;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Rider.Model;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.UI.Extensions;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Controls
{
  [View]

  public class TextControlWithLanguageViewControl : ViewControl<BeTextControlWithLanguage>
  {
    /// <summary>
    /// The lambda receives the lifetime and the model first, then the four components in the order
    /// given by the type arguments.
    /// </summary>
    public TextControlWithLanguageViewControl()
      : base(Renderer.From<IIdeInMemoryDocumentFactory, IShellLocks, IProjectFileTypes, IRunningDocuments>((lifetime, automation, inMemoryDocumentFactory, locks, projectFileTypes, rundocs) =>
        {
          var defaultControl = new Border()
          {
            BorderThickness = new Thickness(1),
            BorderBrush = new SolidColorBrush(Color.FromRgb(170, 170, 170)),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            Focusable = false
          };
          // Turning tab navigation off keeps Tab from stopping on elements inside the border.
          KeyboardNavigation.SetTabNavigation(defaultControl, KeyboardNavigationMode.None);

          var control = new ContentPresenter();
          control.Loaded += (_, __) =>
          {
            // Outside a dialog the border fills the presenter as is. Inside one, it is wrapped
            // with a preferred size of 400 by 200 and screen-bounds limits.
            if (!ControlUtils.IsInDialog(control))
            {
              control.Content = defaultControl;
              return;
            }
            var viewGrid = new Grid();
            viewGrid.AddRowChild(GridUnitType.Star, defaultControl, 1);

            control.Content = new PreferredSizeDecorator
            {
              PreferredHeight = 200,
              PreferredWidth = 400,
              Child = new ScreenBoundsDecorator
              {
                Child = viewGrid
              }
            };
          };

          // If the language is unknown (i.e. "ANY"), we can't really do anything.
          if (projectFileTypes.GetFileType(automation.Language?.Id ?? KnownLanguage.ANY.Name) == null)
          {
            // Here the bare, empty border is returned in place of the presenter, so the Loaded
            // layout logic never runs for this view.
            return defaultControl;
          }

          defaultControl.Child = JetBrains.UI.Wpf.View.RenderGuarded(lifetime, null, locks, d =>
          {
            // The document starts empty and gets a random name, so each view owns its own
            // document. Its writability callback always reports success.
            var document = locks.ExecuteWithReadLock(() =>
              inMemoryDocumentFactory.CreateIdeDocumentFromText(d, "",
                "TextControlWithLanguageViewControl." + StringUtil.GenerateRandomName(), _ => new ModificationCookie(EnsureWritableResult.SUCCESS)));

            // On each change of the model's text, the whole document text is replaced. This runs
            // under a read lock, either now or queued.
            automation.TextControl.Text.View(d, (_, v) => locks.ExecuteOrQueueReadLock(d, "CodePreview.SetText",
              () => document.SetText(v)));


            var windowFrame = WindowFrame.CreateDummyFrame(locks);

            // ReadOnly is read once from the model's settings at render time. A later change to
            // that setting is not picked up here.
            var preferences = new TextControlPreferences
            {
              HighlightCurrentLine = { Value = false },
              ShowLineNumbers = { Value = false },
              ShowVerticalScrollbar = { Value = null },
              VerticalScrollbarMode = { Value = VerticalScrollbarMode.Hidden },
              ShowHorizontalScrollbar = { Value = null },
              ShowZoomControl = { Value = false },
              ShowFileHealthIndicator = { Value = false },
              ReadOnly = {Value = automation.TextControl.Settings.Readonly.Value}
            };

            var backend = TextControlAutomationBackendHelpers.FromDocument(TextControlAutomation.New, d, document,
              TextControlHostedIn.EmbeddedControl, preferences, windowFrame, TextControlAutomationFlags.None, rundocs, locks);

            return backend.CreateView();
          });

          return control;
        }))
    {

    }

    private static void Rehighlight(IDocument document, ICollection<HighlighterModel> highlighterModels)
    {
      // An empty collection returns before clearing, so any existing highlighters stay in place.
      if (!highlighterModels.Any()) return;

      var markupModel = Shell.Instance.GetComponent<IDocumentMarkupManager>().GetMarkupModel(document);
      markupModel.RemoveAllHighlighters();

      foreach (var highlighterModel in highlighterModels)
      {
        // Each model adds one highlighter over Start to End. For example, Start 4 and End 9 give
        // the range [4, 9). IsExactRange chooses the area type, and Layer is cast directly to
        // HighlighterLayer.
        markupModel.AddHighlighterRegistered(null, new TextRange(highlighterModel.Start, highlighterModel.End),
          highlighterModel.IsExactRange ? AreaType.EXACT_RANGE : AreaType.TEXT_RANGE, (HighlighterLayer)highlighterModel.Layer,
          highlighterModel.Properties.AttributeId, null, null, null);
      }
    }
  }
}
