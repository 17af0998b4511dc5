/*
 * NUnit tests that drive the AITest chat window as a user would, calling its private click
 * handlers and reading its private controls through reflection. A local ChatServer answers in
 * place of the OpenAI service, and the assertions expect its replies to echo the request's message
 * count and last message. Each test builds a small project with Open, types and sends messages
 * with Send, and waits with WaitUntil, which pumps the WinForms message loop so the window's work
 * can finish. Modal dialogs are answered by AnswerDialog, which must be armed before the click
 * that opens them. The server lives for the whole fixture; the window, project and dispatcher are
 * made again for each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using ChatService;
using ModelMaker;
using ModelMakerEngine;
using NUnit.Framework;
using Parser;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Amy.Tests
{
    /// <summary>
    /// Clipboard calls in WinForms need a single-threaded apartment thread, so the tests run in
    /// STA.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class AITestTests
    {
        /// <summary>
        /// Shared by every test and disposed once in StopChatService.
        /// </summary>
        private ChatServer server;
        /// <summary>
        /// Set by Open and disposed after each test, so each test gets a new window.
        /// </summary>
        private AITest window;
        private Project project;
        /// <summary>
        /// The dispatcher handed to the window;
        /// ConvertPutsTheReplysFormulasAndReportsIntoTheProject reads the project through it.
        /// </summary>
        private Dispatcher host;

        [OneTimeSetUp]
        public void StartChatService()
        {
            // Binding port 0 makes the OS pick a free loopback port, which is read and released so
            // that ChatServer can listen on it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new ChatServer(port);
            // Set once for the fixture, before any test opens a window, so that requests go to the
            // local server.
            Environment.SetEnvironmentVariable("OPENAI_API_URL_FORMAT", server.UrlFormat);
            AIWrapperFactory.SetAPIKey(LLMToUse.OpenAI, "test-key");
        }

        [OneTimeTearDown]
        public void StopChatService() => server.Dispose();

        /// <summary>
        /// Null-conditional so that a test that failed before Open assigned the window still tears
        /// down.
        /// </summary>
        [TearDown]
        public void CloseWindow() => window?.Dispose();

        /// <summary>Opens the window as the host does, on a project with inputs and a calculation.</summary>
        private void Open(AmyType type)
        {
            project = new Project("test model");
            var inputs = new GroupNode { Name = "Inputs", IsInputsGroup = true };
            var calculations = new GroupNode { Name = "Calculations" };
            project.TopLevelNodes.Add(inputs);
            project.TopLevelNodes.Add(calculations);
            // Volume is an input of 10 and Sales is [Volume]*2; later tests look for
            // "Sales=[Volume]*2" in the history the assistant builds from this project.
            new EquationNode { Name = "Volume", EquationLocal = "10", IsInput = true }.MoveToGroup(inputs);
            new EquationNode { Name = "Sales", EquationLocal = "[Volume]*2" }.MoveToGroup(calculations);
            host = new Dispatcher();
            // The validity check accepts a formula when the top token of its cached parse tree is
            // not an error, and the last lambda returns null for every name.
            window = new AITest(host, () => project, new MainScreen(),
                f => ParserCached.ParserTreeFor(f).Token.Type != TokenType.Error, type, name => null);
            window.Show();
            // Lets the shown window handle its queued messages before the test starts clicking.
            Application.DoEvents();
        }

        /// <summary>
        /// GetField returns null for an unknown name, so a renamed field fails here with a
        /// NullReferenceException.
        /// </summary>
        private T Field<T>(string name) => (T)typeof(AITest).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);

        /// <summary>
        /// Calls the handler as a button click would, with a null sender and empty event arguments.
        /// </summary>
        private void Click(string handler) => typeof(AITest).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { null, EventArgs.Empty });

        /// <summary>
        /// The text of column 1 of each grid row, in row order; row 0 is the greeting.
        /// </summary>
        private List<string> Messages => Field<DataGridView>("conversationGrid").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToList();

        private TextBox Input => Field<TextBox>("inputTextBox");

        private AmyWrapperBase Assistant => Field<AmyWrapperBase>("assistant");

        private static void WaitUntil(Func<bool> done)
        {
            // Any wait that runs longer than 30 seconds fails the test.
            var until = DateTime.Now.AddSeconds(30);
            while (!done())
            {
                Assert.That(DateTime.Now, Is.LessThan(until), "timed out");
                // Pumping messages while polling lets the window's handlers and timers run on this
                // thread.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Types a message and presses Go, then waits for the reply row and the controls back.</summary>
        private string Send(string text)
        {
            int rows = Messages.Count;
            Input.Text = text;
            Click("EventHandlerGo_Click");
            // A send adds two rows, the user's message and the reply; from the greeting alone that
            // means 3 rows, and the input is enabled again only once the reply is in.
            WaitUntil(() => Messages.Count == rows + 2 && Input.Enabled);
            return Messages.Last();
        }

        private void AnswerDialog(Action<Form> answer)
        {
            // Timer ticks run on this thread while messages are pumped, including inside a modal
            // dialog's own loop, so it can reach a dialog that blocks the Click call.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // The first visible form other than the window is taken as the dialog.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != window && f.Visible);
                if (dialog == null)
                    return;
                // Disposed before answering, so each call answers exactly one dialog.
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }

        /// <summary>Fills in the file dialog that the window opens next, and accepts it.</summary>
        private void ChooseFile(string path)
        {
            // Mono's dialog opens in the folder it showed last (kept in ~/.mono/mwf_config) and stalls on one since deleted.
            typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig")?.GetMethod("SetValue")?.Invoke(null, new object[] { "FileDialog", "LastFolder", Path.GetDirectoryName(path) });
            AnswerDialog(dialog =>
            {
                // In the file dialog, the drop-down combo box is the file name box.
                All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                ((Button)dialog.AcceptButton).PerformClick();
            });
        }

        /// <summary>
        /// Depth-first: each child control, then all of its descendants.
        /// </summary>
        private static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>Clicks a message with the mouse, as the grid's context menu needs.</summary>
        private void SelectMessage(int row)
        {
            // Right button on column 1 of the row; with the greeting, a question and its reply,
            // row 2 is the reply.
            typeof(AITest).GetMethod("ConversationGrid_CellMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(window, new object[] { null, new DataGridViewCellMouseEventArgs(1, row, 0, 0, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0)) });
        }

        [Test]
        public void MessagesGetRepliesAndTheHistoryBuildsUp()
        {
            Open(AmyType.FromDocument);

            var first = Send("How are sales worked out?");
            var second = Send("And the volume?");

            Assert.That(Messages[0], Is.EqualTo(Assistant.InitialAmyGreeting));
            // Each request carries two more messages than the one before: 3 for the first request,
            // then 5 once the first reply and the new question are added.
            Assert.That(first, Does.StartWith("(3 messages,").And.EndWith("\nHow are sales worked out?\n"));
            Assert.That(second, Does.StartWith("(5 messages,").And.EndWith("\nAnd the volume?\n"));
        }

        [Test]
        public void LongRepliesAreFollowedUpUntilTheyEnd()
        {
            Open(AmyType.FromDocument);

            // 800 words; the expected reply runs on into a second part whose request counted five
            // messages, so the window asked again after a cut-off reply.
            var reply = Send(string.Join(" ", Enumerable.Repeat("sales", 800)));

            Assert.That(reply, Does.Contain("sales sales\n(5 messages,").And.EndWith("\nThese don't work.\n"));
        }

        [Test]
        public void AMessageOverTheInputLimitIsRefusedWithoutARequest()
        {
            Open(AmyType.FromDocument);
            int history = Assistant.MessageCount;

            var reply = Send(new string('x', 400001));

            Assert.That(reply, Does.Not.Contain("x"));
            // No request is made, so the assistant's history count stays as it was.
            Assert.That(Assistant.MessageCount, Is.EqualTo(history));
        }

        [Test]
        public void AnUploadedPdfGoesIntoTheConversation()
        {
            Open(AmyType.FromDocument);
            var pdf = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pdf");
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            builder.AddPage(PageSize.A4).AddText("Sales grow by five percent a year", 12, new PdfPoint(25, 700), font);
            File.WriteAllBytes(pdf, builder.Build());

            ChooseFile(pdf);
            Click("EventHandlerUploadFile_Click");
            // The upload adds two rows after the greeting, the document's message and the reply.
            WaitUntil(() => Messages.Count == 3 && Input.Enabled);

            Assert.That(Assistant.ConversationSoFar(), Does.Contain("user: <CUSTOMDOC><PDF>").And.Contain("Sales grow by five percent a year"));
            Assert.That(Messages.Last(), Does.StartWith("(5 messages,"));
        }

        [Test]
        public void AnUploadedDocxGoesIntoTheConversation()
        {
            Open(AmyType.FromDocument);
            var docx = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".docx");
            // A Word document of one paragraph: its parts' content types, the package's link to the main part, the main part.
            using (var zip = new ZipArchive(File.Create(docx), ZipArchiveMode.Create))
            {
                // Each entry is written and closed before the next is created, since a ZipArchive
                // in Create mode allows only one open entry at a time.
                void Add(string name, string xml)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        writer.Write(xml);
                }
                Add("[Content_Types].xml", "<Types xmlns='http://schemas.openxmlformats.org/package/2006/content-types'>" +
                    "<Default Extension='rels' ContentType='application/vnd.openxmlformats-package.relationships+xml'/>" +
                    "<Override PartName='/word/document.xml' ContentType='application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml'/></Types>");
                Add("_rels/.rels", "<Relationships xmlns='http://schemas.openxmlformats.org/package/2006/relationships'>" +
                    "<Relationship Id='R1' Type='http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument' Target='word/document.xml'/></Relationships>");
                Add("word/document.xml", "<w:document xmlns:w='http://schemas.openxmlformats.org/wordprocessingml/2006/main'>" +
                    "<w:body><w:p><w:r><w:t>Costs fall by two percent a year</w:t></w:r></w:p></w:body></w:document>");
            }

            ChooseFile(docx);
            Click("EventHandlerUploadFile_Click");
            WaitUntil(() => Messages.Count == 3 && Input.Enabled);

            Assert.That(Assistant.ConversationSoFar(), Does.Contain("user: <CUSTOMDOC><WORD>Costs fall by two percent a year"));
        }

        [Test]
        public void OneMessageIsCopied()
        {
            Open(AmyType.FromDocument);
            var reply = Send("What drives revenue?");

            SelectMessage(2);
            Click("EventHandlerCopy_Click");

            Assert.That(Clipboard.GetText(), Is.EqualTo(reply));
        }

        [Test]
        public void TheWholeConversationIsCopied()
        {
            Open(AmyType.FromDocument);
            Send("What drives revenue?");

            // Armed before the click, because the confirmation is modal and the handler waits on
            // it.
            AnswerDialog(message => ((Button)message.AcceptButton).PerformClick());
            Click("EventHandlerCopyContents_Click");

            // Copied text begins with the system prompt, with each message prefixed by its role
            // and a colon.
            Assert.That(Clipboard.GetText(), Does.StartWith("system: You are an expert financial modeller.")
                .And.Contain("\nassistant: " + Assistant.InitialAmyGreeting)
                .And.Contain("\nuser: What drives revenue?\nassistant: (3 messages,"));
        }

        [Test]
        public void TheConversationIsExportedToAText()
        {
            Open(AmyType.FromDocument);
            var reply = Send("What drives revenue?");
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".txt");

            SelectMessage(2);
            ChooseFile(file);
            Click("EventHandlerExport_Click");

            // Expected file text: each message followed by a newline, joined by newlines, then one
            // final newline.
            Assert.That(File.ReadAllText(file), Is.EqualTo(string.Join(Environment.NewLine, Messages.Select(m => m + Environment.NewLine)) + Environment.NewLine));
        }

        /// <summary>
        /// Each formula names one input, which Fix Formulas is expected to send back after its
        /// fixed preamble.
        /// </summary>
        [TestCase("[Revenue]=2*[Sales]", "Sales")]
        [TestCase("[Enough]=100>=[Volume]", "Volume")]
        public void FixFormulasSendsTheInputsOfTheLastReplysFormulas(string formula, string input)
        {
            Open(AmyType.FromDocument);
            Send(formula);

            Click("EventHandlerSuggestFormula_Click");
            // The Fix Formulas request adds two rows to the 3 left by Send.
            WaitUntil(() => Messages.Count == 5 && Input.Enabled);

            Assert.That(Messages.Last(), Does.EndWith("Here are updates to this formula:\r\n" + input + "\n"));
        }

        [Test]
        public void ConvertPutsTheReplysFormulasAndReportsIntoTheProject()
        {
            Open(AmyType.FromDocument);
            // A value with its units in braces, a formula on an existing input, and a "Report"
            // line whose right side lists the report's lines.
            Send("[Price]=5 {US dollars}\n[Revenue]=2*[Volume]\n[Report Sales]=Volume, Revenue\n");

            SelectMessage(2);
            Click("EventHandlerConvert_Click");
            IEquationNode revenue = null, price = null;
            WaitUntil(() =>
            {
                // Reads the project on the dispatcher's thread, where the window passes its
                // conversion, and stops once Revenue exists.
                host.Invoke(() => { revenue = project.FindEqnNodeByName("Revenue"); price = project.FindEqnNodeByName("Price"); });
                return revenue != null;
            });

            Assert.That(revenue.EquationOBXInternal, Is.EqualTo("2*[Volume]"));
            Assert.That(price.EquationOBXInternal, Is.EqualTo("5"));
            Assert.That(price.Units.Name, Is.EqualTo("US dollars"));
            Assert.That(project.Reports.Single().Title, Is.EqualTo("Report Sales"));
            Assert.That(project.Reports.Single().ReportLines.Select(l => l.Name), Is.EqualTo(new[] { "Volume", "Revenue" }));
            // Converting adds only one row, with no new request.
            Assert.That(Messages.Count, Is.EqualTo(4));
        }

        [Test]
        public void TheTitleShowsTheRunningCost()
        {
            Open(AmyType.FromDocument);
            Send("What drives revenue?");
            var first = Assistant.CostSoFar;
            Send("And costs?");

            Assert.That(first, Is.GreaterThan(0));
            Assert.That(Assistant.CostSoFar, Is.GreaterThan(first));
            // The title ends with the running cost after each reply.
            Assert.That(window.Text, Does.EndWith(Assistant.CostSoFar.ToString()));
        }

        [Test]
        public void TheAskerOpensWithTheModelInTheHistory()
        {
            Open(AmyType.AnalyseModel);

            // Here the opening has a single row and makes no request, with the model's equations
            // put into the history.
            Assert.That(Messages.Single(), Does.StartWith("It looks like a very interesting and potentially useful model."));
            Assert.That(Assistant.ConversationSoFar(), Does.Contain("user: Here is the  model I am working on: /*").And.Contain("\nSales=[Volume]*2"));
        }

        [Test]
        public void TheAdvisorOpensByAskingAboutTheModel()
        {
            Open(AmyType.EditModel);
            // This mode asks its opening question about the model itself, so the test waits for
            // that row and its reply.
            WaitUntil(() => Messages.Count == 2 && Input.Enabled);

            Assert.That(Messages[0], Is.EqualTo("I'll help you plan what to do next with your model."));
            Assert.That(Messages[1], Does.Contain("Can you suggest what I should ask you to do next?").And.Contain("\nSales=[Volume]*2"));
        }

        [Test]
        public void DictationStartsAndStopsListening()
        {
            Open(AmyType.FromDocument);
            var listen = Field<Button>("listenButton");

            Click("EventHandlerStart_Click");
            // Each click switches the listen button's label between starting and stopping.
            WaitUntil(() => listen.Text == "Stop listening (F2)");
            Click("EventHandlerStart_Click");
            WaitUntil(() => listen.Text == "Start listening (F2)");
        }
    }
}
