/*
 * A Windows Forms chat window that sends text typed, dictated or taken from an uploaded document
 * to an assistant wrapper, and shows each exchange in a two-column grid of speaker image and
 * message. Every request goes through ProcessTurn, which disables the input controls and calls
 * FetchResponse, which asks again while replies look cut off. ProcessTurn then adds the reply row
 * on the UI thread and re-enables the controls through RestoreControls. The wrapper holds the
 * conversation history and running cost, while the form holds only view state such as the last
 * clicked message row and whether recognition is running. Context menu actions reuse that clicked
 * row to copy text, push formulas and reports into the open model, or export the conversation, and
 * the wrapper can call back for a document or a summary of the current project.
 */
using Microsoft.CognitiveServices.Speech;
using ModelMakerEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Amy
{
    /// <summary>
    /// Chat form for the assistant; the wrapper created in the constructor must exist before Load
    /// runs, because AITest_Load immediately seeds or sends the opening exchange through it.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class AITest : Form
    {
        #region Designer Generated Code and Variables
        /// <summary>
        /// Owns the conversation history, response limit and accumulated cost, and raises the
        /// upload and current-project callbacks handled below.
        /// </summary>
        AmyWrapperBase assistant;
        readonly Dispatcher uiDispatcher;
        Func<IProject> getProject;
        readonly ModelMaker.MainScreen mainScreen;
        readonly Func<string, bool> isValidFormula;
        /// <summary>
        /// Row index of the last mouse-up in the message column; -1 means nothing has been picked,
        /// and the copy and convert actions then do nothing.
        /// </summary>
        int selectedRow = -1;
        /// <summary>
        /// Row that AppendToCurrentCell writes streamed text into.
        /// </summary>
        int streamingRow;
        /// <summary>
        /// Set only by StartListening; ProcessTurn and RestoreControls read it to pause recognition
        /// during a request and resume it afterwards.
        /// </summary>
        bool isListening;
        /// <summary>
        /// Stays null when the native speech library cannot be loaded, and RestoreControls then
        /// keeps the listen button disabled.
        /// </summary>
        SpeechConfig speechConfig;
        SpeechRecognizer recognizer;
        private IContainer components;
        Button goButton;
        internal TextBox inputTextBox;
        DataGridView conversationGrid;
        Button auxiliaryButton;
        Button uploadButton;
        DataGridViewImageColumn speakerColumn;
        DataGridViewTextBoxColumn messageColumn;
        ContextMenuStrip messageMenu;
        ToolStripMenuItem copyMenuItem;
        ToolStripMenuItem convertMenuItem;
        Button listenButton;
        ToolStripMenuItem exportMenuItem;
        Button fixFormulasButton;
        Button copyConversationButton;
        /// <summary>
        /// Character limit, checked both on uploaded document text and on every prompt in
        /// FetchResponse.
        /// </summary>
        int maxInputLength = 400000;
        #endregion

        public AITest(Dispatcher UIDispatcher, Func<IProject> project,
            ModelMaker.MainScreen mainScreen,
            Func<string, bool> IsValidOBXFormula, AmyType amyType, Func<string, IProject> loadComponentInternal)
        {
            // This call is required by the designer.
            InitializeComponent();

            // make sure the variables are set correctly
            uiDispatcher = UIDispatcher ?? throw new ArgumentNullException(nameof(UIDispatcher));
            getProject = project ?? throw new ArgumentNullException(nameof(project));
            this.mainScreen = mainScreen;
            isValidFormula = IsValidOBXFormula;
            // Attached before the wrapper and speech config are created, so assemblies loaded
            // during those steps can already be resolved from this assembly's folder; Dispose
            // detaches it.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
            assistant = AIWrapperFactory.CreateWrapper(amyType, loadComponentInternal);
            try
            {
                // Builds the speech service configuration from a subscription key and region;
                // recognizers are created from it only when listening starts.
                speechConfig = SpeechConfig.FromSubscription("YOUR_SPEECH_KEY", "eastus");
            }
            catch (DllNotFoundException)
            {
                // A missing native speech DLL leaves speechConfig null, so listening stays off for
                // the life of the form.
                listenButton.Enabled = false;
            }
            assistant.CurrentProjectRequested += Assistant_CurrentProjectRequested;
            assistant.UploadRequested += Assistant_UploadRequested;
            // The custom painter splits multi-line messages into alternating styles; the mouse-up
            // handler records which row the context menu actions act on.
            conversationGrid.CellPainting += ConversationGrid_CellPainting;
            conversationGrid.CellMouseUp += ConversationGrid_CellMouseUp;
        }

        void OnCompletionText(object sender, CompletionTextEventArgs e)
        {
            // Completion text can arrive off the UI thread, so the append is marshalled onto the
            // grid's thread and waits until it has run.
            conversationGrid.Invoke(new Action<string>(AppendToCurrentCell), new[] { e.Text });
        }

        void AppendToCurrentCell(string text)
        {
            // Concatenates onto the current message text, so chunks accumulate in arrival order
            // within one cell.
            var cell = conversationGrid.Rows[streamingRow].Cells[1];
            var initialText = cell.Value.ToString();
            cell.Value = initialText + text;
        }

        /// <summary>
        /// Right-click mouse-up also fires here before the message column's context menu opens, so
        /// menu items see the row that was clicked.
        /// </summary>
        private void ConversationGrid_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 1)
            {
                selectedRow = e.RowIndex;
            }
        }

        private void ConversationGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == 1 && e.RowIndex >= 0)
            {

                // The cell is claimed and its background painted first; the single-line case below
                // hands painting back to the grid.
                e.Handled = true;
                e.PaintBackground(e.ClipBounds, true);
                var text = e.FormattedValue.ToString();
                var delims = new string[] { "\r\n", "\n", "\r", "\r\n" };

                // Empty lines are dropped, so alternation counts only non-blank lines. Example:
                // "Intro\n\nx = 1\nOutro" gives Intro regular black, "x = 1" bold sea green, and
                // Outro regular black again.
                var words = text.Split(delims, StringSplitOptions.RemoveEmptyEntries);

                // A message with no line break keeps the grid's default wrapping and painting.
                if (words.Length == 1)
                {
                    e.Handled = false;
                    return;
                }

                // Drawing starts at the cell's top-left corner, and each segment is stacked below
                // the previous one.
                var size = e.CellBounds;
                var point = new PointF(size.X, size.Y);

                bool isPre = false;

                //Draw the text
                foreach (var word in words)
                {
                    var fStyle = isPre ? FontStyle.Bold : FontStyle.Regular;
                    var color = isPre ? Color.SeaGreen : Color.Black;
                    using (var font = new Font(e.CellStyle.Font, fStyle))
                    using (var fBrush = new SolidBrush(color))
                    {
                        //measure space required by the text
                        var measure = e.Graphics.MeasureString(word, font, e.CellBounds.Width);
                        var rect = new RectangleF(point, measure);
                        e.Graphics.DrawString(word, font, fBrush, rect);
                        point.Y += measure.Height;
                    }
                    // Styles alternate per segment, not by content: every second non-blank line is
                    // drawn bold and green.
                    isPre = !isPre;

                };
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The AppDomain event would otherwise keep a reference to this form and keep
                // probing for assemblies after it closes.
                AppDomain.CurrentDomain.AssemblyResolve -= ResolveAssembly;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Probes the executing assembly's folder for "&lt;simple name&gt;.dll" when normal binding
        /// fails. Returning null lets the runtime keep failing as usual. The handler stays attached
        /// to the AppDomain until the form is disposed.
        /// </summary>
        private Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            Assembly loadedAssembly = null;
            string assemblyName = args.Name.Split(new char[] { ',' })[0];
            string dllName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), assemblyName + ".dll");

            try
            {
                // Any load failure, including a missing file, is swallowed so the runtime reports
                // its own binding error.
                loadedAssembly = Assembly.LoadFrom(dllName);
            }
            catch (Exception)
            {
                loadedAssembly = null;
            }

            return loadedAssembly;
        }

        // Amy has requested upload of a document
        private void Assistant_UploadRequested(object sender, UploadFileOrProjectEventArgs e)
        {
            {
                // The dialog returns null when cancelled, and that value is passed on to
                // GetTextFromDoc as is.
                e.Text = TextConverter.GetTextFromDoc(GetFilePath()); // returned to requestor of the text
            }
        }

        // Amy has requested upload of current project
        private void Assistant_CurrentProjectRequested(object sender, UploadFileOrProjectEventArgs e)
        {
            {
                // The text placed on the event args is what the wrapper receives once the handler
                // returns.
                e.Text = TextConverter.BuildProjectSummary(getProject(), false);// returned to requestor of the text
            }
        }

        private async void EventHandlerGo_Click(object sender, EventArgs e)
        {
            var input = inputTextBox.Text;

            // The user's row is shown before the request starts; the input box is cleared later by
            // RestoreControls.
            conversationGrid.Rows.Add(Resources.User, input);
            await ProcessTurn(input, false, new StringBuilder());
        }

        // Get AI response and add to the view.
        async Task ProcessTurn(string input, bool isFollowUp, StringBuilder transcript)
        {
            try
            {
                // Every input control is disabled while a reply is pending so no second request
                // can start; RestoreControls turns them back on in the finally block.
                UseWaitCursor = true;
                Text = StringLookup.GetString(1318420885);
                goButton.Enabled = false;
                inputTextBox.Enabled = false;
                uploadButton.Enabled = false;
                auxiliaryButton.Enabled = false;
                listenButton.Enabled = false;
                if (isListening)
                {
                    // The stop is not awaited; RestoreControls restarts recognition if isListening
                    // is still set, so dictation does not go into the box while it is disabled.
                    recognizer?.StopContinuousRecognitionAsync();
                }

                var result = await FetchResponse(input, isFollowUp, transcript, 0);
                // Both branches add the same row, so the flag returned by IsError does not change what
                // is shown.
                if (result.IsError())
                {
                    conversationGrid.BeginInvoke(new MethodInvoker(() => conversationGrid.Rows.Add(Resources.Amy, result.GetText())));
                }
                else
                {
                    conversationGrid.BeginInvoke(new MethodInvoker(() => conversationGrid.Rows.Add(Resources.Amy, result.GetText())));
                }
            }
            finally
            {
                // Queued on the form's thread whether or not the fetch threw, so the controls are
                // always restored after a turn.
                BeginInvoke(new MethodInvoker(RestoreControls));
            }
        }

        // Get AI response, asking for more while the response is cut off.
        async Task<TurnResult> FetchResponse(string input, bool includeHistory, StringBuilder transcript, int turnIndex)
        {
            // Prompts over maxInputLength characters are not sent and return an error result
            // instead.
            if (input.Length > maxInputLength)
            {
                // Something is wrong, the query is too large to process
                return new TurnResult(StringLookup.GetString(1318420857), true);
            }

            try
            {
                var initialText = await assistant.GetResponse(input, includeHistory);
                // Runs after each partial reply, so CostSoFar, shown in the title by
                // RestoreControls, includes continuation requests.
                assistant.UpdateCosts();

                transcript.AppendLine(initialText);
                // A true result here means the reply was at least MaxResponseTokens characters
                // long, so it is treated as cut off and another turn is requested.
                if (NeedsContinuation(initialText, turnIndex))
                {
                    // Each follow-up appends to the same transcript, so the final reply is every
                    // partial answer joined by line breaks. turnIndex grows by one per call, and
                    // NeedsContinuation stops once it exceeds 3, so at most five requests are made
                    // per turn (indexes 0 to 4).
                    return await FetchResponse("These don't work.", false, transcript, turnIndex + 1);
                }

                return new TurnResult(transcript.ToString(), false);

            }
            catch (Exception ex)
            {
                // Only an AggregateException whose inner message mentions too many requests gets
                // the busy message; every other failure, including a plain exception with that
                // text, gets the generic one.
                var innerException = (ex as AggregateException)?.InnerException;
                if (innerException != null && innerException.Message.Contains("Too Many Requests"))
                {
                    return new TurnResult("The system is busy, please wait about a minute and try again.", true);
                }

                return new TurnResult("Something has gone wrong, please try again.", true);
            }
        }

        bool NeedsContinuation(string response, int tries)
        {
            // Example: if MaxResponseTokens were 1000, a 1000-character reply at tries 0 asks for
            // more, a 999-character reply ends the turn, and at tries 4 the turn ends regardless
            // of length.
            if (tries > 3)
            {
                return false;
            }

            return response.Length >= assistant.MaxResponseTokens;
        }

        string GetFilePath()
        {
            var td = new OpenFileDialog();
            td.Title = "Select File To Upload";
            td.CheckFileExists = true;
            td.CheckPathExists = true;
            td.DefaultExt = "docx";
            td.Filter = "Documents (docx, pdf)|*.docx;*.pdf";
            td.FilterIndex = 1;
            td.RestoreDirectory = true;
            td.ReadOnlyChecked = true;
            td.ShowReadOnly = true;
            // Returns the chosen path only on OK; any other dialog result gives null.
            var result = td.ShowDialog();
            if (result == DialogResult.OK)
            {
                return td.FileName;
            }

            return null;
        }

        private async void EventHandlerUploadFile_Click(object sender, EventArgs e)
        {
            var filePath = GetFilePath();

            // A cancelled dialog yields null and nothing is added or sent.
            if (!string.IsNullOrEmpty(filePath))
            {
                var userInput = TextConverter.GetTextFromDoc(filePath);
                // An oversized document gets only an explanatory row; nothing is added to the
                // history.
                if (userInput.Length > maxInputLength)
                {
                    conversationGrid.Rows.Add(Resources.Amy, StringLookup.GetString(1318421739));
                    return;
                }

                // The removal runs before the new text is appended, so whatever it removes cannot
                // be this document.
                assistant.RemoveLastUpload();
                assistant.AppendUserInput(userInput, true);

                // The same acknowledgement goes into the history and the grid, so the two stay in
                // step before the follow-up prompt is sent.
                assistant.AppendResponse(StringLookup.GetString(1318421717));
                conversationGrid.Rows.Add(Resources.Amy, StringLookup.GetString(1318421717));

                await ProcessTurn(StringLookup.GetString(1318421643), false, new StringBuilder());
            }
        }

        private void AddUserRow(string text)
        {
            if (conversationGrid.InvokeRequired)
            {
                // Called from another thread, the method re-enters itself on the grid's thread,
                // and that inner call adds the row.
                conversationGrid.Invoke(new Action<string>(AddUserRow), new object[]
                {
                    text
                });
            }
            else
            {
                conversationGrid.Rows.Add(Resources.User, text);
            }

            // Scrolls so the newest row is visible.
            conversationGrid.FirstDisplayedScrollingRowIndex = conversationGrid.Rows.Count - 1;
        }

        private void AddAmyRow(string text)
        {
            if (conversationGrid.InvokeRequired)
            {
                // Same marshalling as AddUserRow, for the assistant's rows.
                conversationGrid.Invoke(new Action<string>(AddAmyRow), new object[]
                {
                    text
                });
            }
            else
            {
                conversationGrid.Rows.Add(Resources.Amy, text);
            }

            conversationGrid.FirstDisplayedScrollingRowIndex = conversationGrid.Rows.Count - 1;
        }

        private void EventHandlerCopy_Click(object sender, EventArgs e)
        {
            if (selectedRow >= 0)
            {
                // Copies the message column only; the speaker image is not included.
                Clipboard.SetText(conversationGrid.Rows[selectedRow].Cells[1].Value.ToString());
            }
        }

        private void EventHandlerConvert_Click(object sender, EventArgs e)
        {
            if (selectedRow >= 0)
            {
                var text = conversationGrid.Rows[selectedRow].Cells[1].Value.ToString();
                // Formulas are added before reports, both from the same message text and against
                // the current project returned by getProject.
                TextConverter.AddFormulasToModel(text, mainScreen, getProject(), uiDispatcher, isValidFormula);
                TextConverter.AddReportsToModel(text, uiDispatcher, getProject(), mainScreen, isValidFormula);
                if (ModelMakerEngine.ModelMakerOptions.AutoCreatePreviewForNewModel)
                {
                    // The preview is started on a background task, which dispatches CreateReport
                    // back through uiDispatcher; the task is not awaited, so the confirmation row
                    // may appear before the preview exists.
                    var refreshTask = new Task(() => { RefreshProject(); });
                    refreshTask.Start();
                }

                AddAmyRow(StringLookup.GetString(1318421838));
            }
        }

        private void RefreshProject()
        {
            uiDispatcher.Invoke(new Action(CreateReport));
        }

        private void CreateReport()
        {
            TextConverter.CreatePreview(mainScreen, false);
        }

        private void RestoreControls()
        {
            goButton.Enabled = true;
            inputTextBox.Enabled = true;
            uploadButton.Enabled = true;
            auxiliaryButton.Enabled = true;
            // Enabled only when the speech config was created, so a missing speech library keeps
            // listening unavailable after every turn.
            listenButton.Enabled = speechConfig != null;
            // The title shows the running cost from the wrapper, formatted with a looked-up format
            // string.
            Text = StringLookup.GetString(1318422670) + assistant.CostSoFar.ToString(StringLookup.GetString(1318422634));
            inputTextBox.Text = string.Empty;
            if (isListening)
            {
                // Resumes recognition paused by ProcessTurn; the stop and restart are both
                // fire-and-forget.
                recognizer?.StartContinuousRecognitionAsync();
            }

            UseWaitCursor = false;
        }

        /// <summary>
        /// Each start creates a new recognizer and attaches handlers; stopping detaches and
        /// disposes it.
        /// </summary>
        private async void EventHandlerStart_Click(object sender, EventArgs e)
        {
            if (isListening)
            {
                // The stop is awaited before the handlers are detached and the recognizer
                // disposed, so no result events arrive on a disposed object.
                await recognizer.StopContinuousRecognitionAsync();
                recognizer.Recognizing -= Recognizer_Recognizing;
                recognizer.Recognized -= Recognizer_Recognized;
                recognizer.Dispose();
                recognizer = null;
                // Invoke keeps the button and isListening updates on the button's thread after the
                // await.
                listenButton.Invoke(new Action<bool>(StartListening), false);
            }
            else
            {
                recognizer = new SpeechRecognizer(speechConfig);
                recognizer.Recognizing += Recognizer_Recognizing;
                recognizer.Recognized += Recognizer_Recognized;

                // isListening becomes true only after recognition has started, through
                // StartListening.
                await recognizer.StartContinuousRecognitionAsync();
                listenButton.Invoke(new Action<bool>(StartListening), true);
            }
        }

        private void StartListening(bool listen)
        {
            if (listen)
            {
                listenButton.Text = "Stop listening (F2)";
                listenButton.BackColor = Color.LightGreen;
                // Focus returns to the input box in both states so dictated or typed text goes
                // there.
                inputTextBox.Focus();
            }
            else
            {
                listenButton.Text = "Start listening (F2)";
                listenButton.BackColor = Color.White;
                inputTextBox.Focus();
            }

            // Updated last, after the button reflects the new state.
            isListening = listen;
        }

        private void Recognizer_Recognized(object sender, SpeechRecognitionEventArgs e)
        {
            // Only final recognized speech is used; no-match and cancelled results are ignored.
            if (e.Result.Reason == ResultReason.RecognizedSpeech)
            {
                // Recognition events arrive off the UI thread, so the text box is updated through
                // Invoke.
                inputTextBox.Invoke(new Action<string>(AppendRecognizedText), e.Result.Text);
            }
        }

        private void AppendRecognizedText(string text)
        {
            // Each recognized phrase is added right after the current text, with no separator
            // inserted between phrases.
            inputTextBox.Text = inputTextBox.Text + text;
        }

        /// <summary>
        /// Partial hypotheses arrive here and are discarded; only final results reach the input
        /// box.
        /// </summary>
        private void Recognizer_Recognizing(object sender, SpeechRecognitionEventArgs e)
        {
        }

        private void EventHandlerExport_Click(object sender, EventArgs e)
        {
            var saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = "Text Files (*.txt)|*.txt";
            saveFileDialog.Title = "Save text to file";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Example: rows "Hi" and "Hello" are written as "Hi", a blank line, "Hello", a
                // blank line; the speaker is not written.
                using (var writer = new StreamWriter(saveFileDialog.FileName))
                {
                    foreach (DataGridViewRow row in conversationGrid.Rows)
                    {
                        if (!row.IsNewRow)
                        {
                            writer.WriteLine(row.Cells[1].Value.ToString());
                            writer.WriteLine();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects distinct names in square brackets on the right side of each "=". Example: "A =
        /// [B] + [C] * [B]" gives B and C. A formula with no "=" throws IndexOutOfRangeException,
        /// and all text after the first "=" is scanned.
        /// </summary>
        private static List<string> ActualFormulas(List<string> formulas)
        {
            // The lazy match stops at the first closing bracket, so "[B] + [C]" gives B and C
            // rather than one "B] + [C" match.
            var pattern = @"\[(.*?)\]";
            // The set removes repeated names, so a name used twice in one formula or across
            // formulas appears once.
            var actuals = new HashSet<string>();
            foreach (var each in formulas)
            {
                var inputDimensions = each.Split(new[] { '=' }, 2)[1];
                foreach (Match match in Regex.Matches(inputDimensions, pattern))
                {
                    actuals.Add(match.Groups[1].Value);
                }
            }

            return actuals.ToList();
        }

        private void EventHandlerCopyContents_Click(object sender, EventArgs e)
        {
            try
            {
                var content = assistant.ConversationSoFar();

                // Clipboard.SetText throws on null or empty text, and that failure lands in the
                // catch below and is shown in a message box.
                Clipboard.SetText(content);
                MessageBox.Show(StringLookup.GetString(1318422201));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // When a debugger is attached it also breaks, so the failure can be inspected.
                if (Debugger.IsAttached)
                    Debugger.Break();
            }
        }

        // For async methods we need the void, even though we aren't using it
        private async void AITest_Load(object sender, EventArgs e)
        {
            // The greeting is stored in the history for every type. AnalyseModel (the Asker) adds a
            // seeded exchange, and EditModel (the Advisor) sends an opening question right away.
            assistant.AppendResponse(assistant.InitialAmyGreeting);
            // Each case both records and shows the opening exchange; any AmyType not listed
            // throws, and because this handler is async void the exception surfaces on the UI
            // message loop.
            switch (assistant.AmyType)
            {
                case AmyType.FromDocument:
                    AddAmyRow(assistant.InitialAmyGreeting);
                    break;
                case AmyType.FromTranscript:
                    AddAmyRow(assistant.InitialAmyGreeting);
                    break;
                case AmyType.AnalyseModel:
                    // The project summary is stored as a user turn but never shown in the grid;
                    // only the assistant's canned reply appears.
                    assistant.AppendUserInput("Here is the  model I am working on: " + TextConverter.BuildProjectSummary(getProject(), true), false);
                    assistant.AppendResponse("It looks like a very interesting and potentially useful model.  I would love the opportunity to look at the structure of your input and output worksheets and help generate some ideas and model formulas.");
                    AddAmyRow("It looks like a very interesting and potentially useful model.  I would love the opportunity to look at the structure of your input and output worksheets and help generate some ideas and model formulas.");
                    break;
                case AmyType.EditModel:
                    var projectSummary = TextConverter.BuildProjectSummary(getProject(), true);
                    AddAmyRow("I'll help you plan what to do next with your model.");
                    // The opening question with the project summary is sent without a user row, so
                    // the grid shows only the greeting line and the reply.
                    await ProcessTurn("These are the marked up outputs I intend to insert into my model to produce reports that are better organized and easier to understand. Can you suggest what I should ask you to do next? \r\n" + projectSummary,
                        false,
                        new StringBuilder());
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        private async void EventHandlerSuggestFormula_Click(object sender, EventArgs e)
        {
            // First get the list of formulas in Amy's response (if any)
            var formulas = ActualFormulas(TextConverter.GetFormulas(assistant.PreviousResponse()));
            // With no bracketed names in the previous response, the button does nothing.
            if (formulas.Any())
            {
                string preText =
                    "These formulas don't work.  Please produce only updated formulas, I already know the rest of the formulas in the table.  Here are updates to this formula:\r\n";
                // Example: names B and C give the fixed request text followed by "B", a line
                // break, then "C".
                var prompt = $"{preText}{string.Join("\r\n", formulas)}";
                // The status row is added before the request, and ProcessTurn adds the reply after
                // it.
                conversationGrid.Rows.Add(Resources.Amy, StringLookup.GetString(1318421322));
                await ProcessTurn(prompt, false, new StringBuilder());
            }
        }

        /// <summary>
        /// Lays out the grid, buttons and message context menu. The menu is attached only to the
        /// message column, so its actions rely on selectedRow set by CellMouseUp. Because goButton
        /// is the AcceptButton and the multiline input box does not accept returns, Enter in the
        /// box sends the message.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new Container();
            var alternatingCellStyle = new DataGridViewCellStyle();
            var messageCellStyle = new DataGridViewCellStyle();
            var resources = new ComponentResourceManager(typeof(AITest));
            goButton = new Button();
            inputTextBox = new TextBox();
            conversationGrid = new DataGridView();
            speakerColumn = new DataGridViewImageColumn();
            messageColumn = new DataGridViewTextBoxColumn();
            messageMenu = new ContextMenuStrip(components);
            copyMenuItem = new ToolStripMenuItem();
            convertMenuItem = new ToolStripMenuItem();
            exportMenuItem = new ToolStripMenuItem();
            auxiliaryButton = new Button();
            uploadButton = new Button();
            listenButton = new Button();
            fixFormulasButton = new Button();
            copyConversationButton = new Button();
            ((ISupportInitialize)conversationGrid).BeginInit();
            messageMenu.SuspendLayout();
            SuspendLayout();
            // 
            // goButton
            // 
            goButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            goButton.Location = new Point(626, 784);
            goButton.Margin = new Padding(2);
            goButton.Name = StringLookup.GetString(1318422123);
            goButton.Size = new Size(90, 27);
            goButton.TabIndex = 2;
            goButton.Text = StringLookup.GetString(1318422139);
            goButton.UseVisualStyleBackColor = true;
            goButton.Click += EventHandlerGo_Click;
            // 
            // inputTextBox
            // 
            inputTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            inputTextBox.HideSelection = false;
            inputTextBox.Location = new Point(11, 784);
            inputTextBox.Margin = new Padding(2);
            inputTextBox.Multiline = true;
            inputTextBox.Name = StringLookup.GetString(1318422134);
            inputTextBox.ScrollBars = ScrollBars.Vertical;
            inputTextBox.Size = new Size(513, 79);
            inputTextBox.TabIndex = 1;
            // 
            // conversationGrid
            // 
            conversationGrid.AllowUserToAddRows = false;
            conversationGrid.AllowUserToDeleteRows = false;
            conversationGrid.AllowUserToResizeColumns = false;
            conversationGrid.AllowUserToResizeRows = false;
            alternatingCellStyle.BackColor = Color.FromArgb(192, 255, 255);
            conversationGrid.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
            conversationGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            conversationGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            conversationGrid.BackgroundColor = SystemColors.Window;
            conversationGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
            conversationGrid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            conversationGrid.ColumnHeadersHeight = 29;
            conversationGrid.ColumnHeadersVisible = false;
            conversationGrid.Columns.AddRange(new DataGridViewColumn[] { speakerColumn, messageColumn });
            conversationGrid.Location = new Point(10, 2);
            conversationGrid.Name = StringLookup.GetString(1318422087);
            conversationGrid.ReadOnly = true;
            conversationGrid.RowHeadersVisible = false;
            conversationGrid.RowHeadersWidth = 51;
            conversationGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            conversationGrid.Size = new Size(706, 767);
            conversationGrid.TabIndex = 0;
            // 
            // speakerColumn
            // 
            speakerColumn.HeaderText = StringLookup.GetString(1318422061);
            speakerColumn.MinimumWidth = 64;
            speakerColumn.Name = StringLookup.GetString(1318422061);
            speakerColumn.ReadOnly = true;
            speakerColumn.Width = 64;
            // 
            // messageColumn
            // 
            messageColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            messageColumn.ContextMenuStrip = messageMenu;
            messageCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            messageCellStyle.WrapMode = DataGridViewTriState.True;
            messageColumn.DefaultCellStyle = messageCellStyle;
            messageColumn.HeaderText = StringLookup.GetString(1318422074);
            messageColumn.MinimumWidth = 6;
            messageColumn.Name = StringLookup.GetString(1318422074);
            messageColumn.ReadOnly = true;
            messageColumn.Resizable = DataGridViewTriState.False;
            messageColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // messageMenu
            // 
            messageMenu.Items.AddRange(new ToolStripItem[] { copyMenuItem, convertMenuItem, exportMenuItem });
            messageMenu.Name = StringLookup.GetString(1318422024);
            messageMenu.Size = new Size(202, 92);
            // 
            // copyMenuItem
            // 
            copyMenuItem.Name = StringLookup.GetString(1318422037);
            copyMenuItem.Size = new Size(201, 22);
            copyMenuItem.Text = StringLookup.GetString(1318422503);
            copyMenuItem.Click += EventHandlerCopy_Click;
            // 
            // convertMenuItem
            // 
            convertMenuItem.Name = StringLookup.GetString(1318422519);
            convertMenuItem.Size = new Size(201, 22);
            convertMenuItem.Text = StringLookup.GetString(1318422493);
            convertMenuItem.Click += EventHandlerConvert_Click;
            // 
            // exportMenuItem
            // 
            exportMenuItem.Name = StringLookup.GetString(1318422458);
            exportMenuItem.Size = new Size(201, 22);
            exportMenuItem.Text = StringLookup.GetString(1318422376);
            exportMenuItem.Click += EventHandlerExport_Click;
            // 
            // auxiliaryButton
            // 
            auxiliaryButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            auxiliaryButton.BackColor = SystemColors.Window;
            auxiliaryButton.Location = new Point(638, 750);
            auxiliaryButton.Margin = new Padding(2);
            auxiliaryButton.Name = StringLookup.GetString(1318422344);
            auxiliaryButton.Size = new Size(79, 27);
            auxiliaryButton.TabIndex = 15;
            auxiliaryButton.Text = StringLookup.GetString(1318422360);
            auxiliaryButton.UseVisualStyleBackColor = true;
            // 
            // uploadButton
            // 
            uploadButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            uploadButton.Location = new Point(627, 815);
            uploadButton.Margin = new Padding(2);
            uploadButton.Name = StringLookup.GetString(1318422358);
            uploadButton.Size = new Size(90, 27);
            uploadButton.TabIndex = 3;
            uploadButton.Text = StringLookup.GetString(1318422311);
            uploadButton.UseVisualStyleBackColor = true;
            uploadButton.Click += EventHandlerUploadFile_Click;
            // 
            // listenButton
            // 
            listenButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            listenButton.Location = new Point(528, 784);
            listenButton.Margin = new Padding(2);
            listenButton.Name = StringLookup.GetString(1318422325);
            listenButton.Size = new Size(55, 27);
            listenButton.TabIndex = 4;
            listenButton.TabStop = false;
            listenButton.Text = StringLookup.GetString(1318422274);
            listenButton.UseVisualStyleBackColor = true;
            listenButton.Click += EventHandlerStart_Click;
            // 
            // fixFormulasButton
            // 
            fixFormulasButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            fixFormulasButton.Location = new Point(626, 846);
            fixFormulasButton.Margin = new Padding(2);
            fixFormulasButton.Name = StringLookup.GetString(1318422289);
            fixFormulasButton.Size = new Size(90, 27);
            fixFormulasButton.TabIndex = 5;
            fixFormulasButton.Text = StringLookup.GetString(1318422756);
            fixFormulasButton.UseVisualStyleBackColor = true;
            fixFormulasButton.Click += EventHandlerSuggestFormula_Click;
            // 
            // copyConversationButton
            // 
            copyConversationButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            copyConversationButton.Location = new Point(532, 846);
            copyConversationButton.Margin = new Padding(2);
            copyConversationButton.Name = StringLookup.GetString(1318422774);
            copyConversationButton.Size = new Size(90, 27);
            copyConversationButton.TabIndex = 6;
            copyConversationButton.Text = StringLookup.GetString(1318422725);
            copyConversationButton.UseVisualStyleBackColor = true;
            copyConversationButton.Click += EventHandlerCopyContents_Click;
            // 
            // AITest
            // 
            AcceptButton = goButton;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            ClientSize = new Size(728, 874);
            Controls.Add(copyConversationButton);
            Controls.Add(fixFormulasButton);
            Controls.Add(listenButton);
            Controls.Add(uploadButton);
            Controls.Add(inputTextBox);
            Controls.Add(goButton);
            Controls.Add(conversationGrid);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject(StringLookup.GetString(1318422738));
            Margin = new Padding(2);
            MinimumSize = new Size(256, 256);
            Name = StringLookup.GetString(1318422691);
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.CenterScreen;
            Text = StringLookup.GetString(1318422704);
            Load += AITest_Load;
            ((ISupportInitialize)conversationGrid).EndInit();
            messageMenu.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
