using System;
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.TextControl;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion.Data;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.Platform.VisualStudio.SinceVs16.TextControl.Intellisense.MEF
{
    // MelbeTra disable CommentTypo

    /// <summary>
    /// The goal of this controller is to do all the things what a typical
    /// <see href="https://docs.microsoft.com/en-us/dotnet/api/microsoft.visualstudio.language.intellisense.iintellisencecontroller">IIntellisenseController</see>
    /// must do, but for the intellisense created with
    /// <see href="https://docs.microsoft.com/en-us/visualstudio/extensibility/walkthrough-displaying-completions-with-the-async-completion-api">AsyncCompletion</see>.
    /// For example, control intellisense autocommit and perform
    /// other general intellisense tasks needed explicitly for VS.
    ///
    /// AsyncCompletion is a bit different from other VS text editor API,
    /// so we have to apply some specific solutions.
    /// </summary>
    [UsedImplicitly]
    public class VsAsyncIntellisenseControllerSinceVs16 : IIntellisenseController
    {
        private readonly ITextView myTextView;

        /// <summary>
        /// Use it to get <see cref="IAsyncCompletionSession"/> instead of
        /// <see cref="IAsyncCompletionBroker.IsCompletionActive"/>.
        /// do <see cref="IAsyncCompletionBroker.GetSession"/>
        /// </summary>
        public readonly IAsyncCompletionBroker AsyncCompletionBroker;

        /// <summary>
        /// The constructor is private, so the only instance per view is the one the provider stores
        /// in the view's properties, which FromTextView then reads back.
        /// </summary>
        private VsAsyncIntellisenseControllerSinceVs16([NotNull] ITextView textView,
            [NotNull] IAsyncCompletionBroker completionBroker)
        {
            myTextView = textView ?? throw new ArgumentNullException(nameof(textView));
            AsyncCompletionBroker = completionBroker ?? throw new ArgumentNullException(nameof(completionBroker));

            var lifetime = textView.GetTextViewLifetime();
            // The broker subscription is tied to the completion controller's own lifetime, so it
            // is added only while that live property is non-null and removed when it ends.
            textView.GetOrCreateLiveProperty<VsTextControlCompletionController16>()
                .WhenNotNull(lifetime, (controllerLifetime, cc) =>
                {
                    void OnCompletionTriggered(object sender, CompletionTriggeredEventArgs args)
                    {
                        // The broker is shared by every text view, so events for other views must
                        // be filtered out here.
                        if (args.TextView == myTextView) cc.OnAsyncCompletionTriggered(args.CompletionSession);
                    }

                    controllerLifetime.Bracket(
                        () => completionBroker.CompletionTriggered += OnCompletionTriggered,
                        () => completionBroker.CompletionTriggered -= OnCompletionTriggered
                    );
                });
        }

        /// <summary> Create a controller enveloping the given text view. </summary>
        /// <param name="textView">Text view for what controller is created.</param>
        [CanBeNull]
        public static VsAsyncIntellisenseControllerSinceVs16 FromTextView([NotNull] ITextView textView)
        {
            if (textView == null) throw new ArgumentNullException(nameof(textView));
            // Returns null when the provider has not created a controller for this view yet.
            return textView.TryGetPropertyByType<VsAsyncIntellisenseControllerSinceVs16>();
        }

        /// <summary> Get completion session that is active in this text view. </summary>
        [CanBeNull]
        public IAsyncCompletionSession TryGetAsyncCompletionSession()
            => AsyncCompletionBroker.GetSession(myTextView);

        /// <summary>
        /// Nothing to release here; event subscriptions end with the text view's lifetime instead.
        /// </summary>
        void IIntellisenseController.Detach(ITextView textView) { }

        void IIntellisenseController.ConnectSubjectBuffer(ITextBuffer subjectBuffer) { }

        void IIntellisenseController.DisconnectSubjectBuffer(ITextBuffer subjectBuffer) { }

        /// <summary> Provider class for this type of object for MEF. </summary>
        // MelbeTra disable once ClassNeverInstantiated.Local
        [Export(typeof(IIntellisenseControllerProvider))]
        [Name("R# Async Intellisense Controller")]
        [ContentType("code")]
        internal class VsAsyncIntellisenseControllerProvider : IIntellisenseControllerProvider
        {
            // Import all required MEF components.
            [Import] internal IAsyncCompletionBroker AsyncCompletionBroker;

            /// <summary>
            /// Logger.Catch keeps a failure from reaching the editor; the singleton property makes
            /// repeated calls for one view return the same controller.
            /// </summary>
            IIntellisenseController IIntellisenseControllerProvider.
                TryCreateIntellisenseController(ITextView textView,
                    System.Collections.Generic.IList<ITextBuffer> subjectBuffers) =>
                JetBrains.Util.Logging.Logger.Catch(() =>
                    textView.Properties.GetOrCreateSingletonProperty(
                        () => new VsAsyncIntellisenseControllerSinceVs16(textView, AsyncCompletionBroker)));
        }
    }

    // MelbeTra restore CommentTypo
}
