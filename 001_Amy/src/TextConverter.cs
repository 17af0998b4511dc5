using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Threading;

using ModelMaker;

using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;
using ModelMakerEngine;
using Path = System.IO.Path;
using ExcelWorkbook = NetOffice.ExcelApi.Workbook;
using Excel = NetOffice.ExcelApi;
using WordApplication = NetOffice.WordApi.Application;
using WordDocument = NetOffice.WordApi.Document;

namespace Amy
{
    /// <summary>
    /// Holds only static members; the one shared field is the compiled units regex, which has no
    /// mutable state.
    /// </summary>
    public class TextConverter
    {
        /// <summary>
        /// Lazily captures the text inside the first pair of braces, so "Price*Qty {USD}" yields
        /// group 1 = "USD"; ProcessMatch runs it over the whole "[name]=formula" text.
        /// </summary>
        private static Regex replacementPopulatedRegex = new Regex(@"\{(.*?)\}", RegexOptions.Compiled);

        /// <summary>
        /// The argument checks sit outside the try, so a bad path throws. Any failure while reading
        /// or converting is sent to Telemetry and becomes the text "Format not available" rather
        /// than an exception.
        /// </summary>
        private static string ExtractDataFromSpreadsheet(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("File path cannot be null or empty.");
            }

            if (!File.Exists(filePath))
            {
                throw new ArgumentException("File does not exist: " + filePath);
            }

            string readText;
            string result;
            // Lowercased so ".XLSX" and ".xlsx" take the same branch; StartsWith(".xls") also
            // admits ".xlsm" and ".xlsb".
            string sheetExtension = Path.GetExtension(filePath).ToLowerInvariant();

            try
            {
                if (sheetExtension == ".csv")
                {
                    readText = ReadFileLines(filePath);
                }
                else if (sheetExtension.StartsWith(".xls"))
                {
                    // Excel writes each sheet to its own CSV file, and those files are then read
                    // back as text.
                    var csvFiles = WorkbookToCSVFolder(filePath);
                    StringBuilder spreadsheetBuilder = new StringBuilder();
                    foreach (var csvPair in csvFiles)
                    {
                        // Each sheet's text is prefixed with "<SPREADSHEET name=" and the sheet
                        // name. Append adds no line break, so the first CSV line follows on the
                        // same line.
                        spreadsheetBuilder.Append(@"<SPREADSHEET name=" + csvPair.Key);
                        spreadsheetBuilder.AppendLine(ReadFileLines(csvPair.Value));
                    }
                    readText = spreadsheetBuilder.ToString();
                }
                else
                {
                    throw new InvalidOperationException("Unsupported file type. Please use .xls, .xlsx, or .csv files.");
                }

                // Both the CSV and workbook results get the same <DOCUMENT> wrapper.
                result = WrapInDocumentTags(readText);
            }
            catch (Exception e)
            {
                Telemetry.SubmitException(e);
                result = Environment.NewLine + @"Format not available";
            }

            return result;
        }


        /// <summary>
        /// Converts all the sheets of an Excel workbook to CSV files.
        /// </summary>
        /// <param name="filePath">The path to the Excel file.</param>
        /// <returns>A dictionary where the key is the sheet name and the value is the path to the CSV file.</returns>
        private static Dictionary<string, string> WorkbookToCSVFolder(string filePath)
        {
            // This empty dictionary is replaced by the overload's result.
            Dictionary<string, string> csvFilesDictionary = new Dictionary<string, string>();

            // Opens the workbook in a new Excel instance with link updates off and read-only on.
            // It is closed without saving, and Excel quits once the CSV files exist.
            Excel.Application excelApp = new Excel.Application();
            ExcelWorkbook workbook = excelApp.Workbooks.Open(filePath, false, true);
            csvFilesDictionary = WorkbookToCSVFolder(workbook);
            workbook.Close(false);
            excelApp.Quit();

            return csvFilesDictionary;
        }

        /// <summary>
        /// Writes every sheet as CSV into a folder beside the workbook, named after it with
        /// "_ModelFileFolder". For example, C:\data\Plan.xlsx gives
        /// C:\data\Plan_ModelFileFolder\Sheet1.csv. The map is keyed by sheet name.
        /// </summary>
        public static Dictionary<string, string> WorkbookToCSVFolder(Excel.Workbook workbook)
        {
            Dictionary<string, string> csvFilesDictionary = new Dictionary<string, string>();
            string workbookPath = workbook.FullName;
            string folderPath = Path.Combine(Path.GetDirectoryName(workbookPath), Path.GetFileNameWithoutExtension(workbookPath) + "_ModelFileFolder");
            // CreateDirectory does nothing if the folder already exists, so repeated exports reuse
            // it.
            Directory.CreateDirectory(folderPath);

            foreach (Excel.Worksheet sheet in workbook.Sheets)
            {
                string csvFilePath = Path.Combine(folderPath, sheet.Name + ".csv");
                sheet.SaveAs(csvFilePath, Excel.Enums.XlFileFormat.xlCSV);

                csvFilesDictionary.Add(sheet.Name, csvFilePath);
            }

            return csvFilesDictionary;
        }

        /// <summary>
        /// Rejoins the lines with Environment.NewLine, so every line, including the last, ends with
        /// a newline. An empty file gives "".
        /// </summary>
        private static string ReadFileLines(string filePath)
        {
            StringBuilder readText = new StringBuilder();
            foreach (string line in File.ReadAllLines(filePath))
            {
                readText.AppendLine(line);
            }
            return readText.ToString();
        }

        /// <summary>
        /// Output is "&lt;DOCUMENT&gt;", newline, the text, newline, "&lt;/DOCUMENT&gt;", newline.
        /// Text that already ends in a newline therefore leaves a blank line before the closing
        /// tag.
        /// </summary>
        private static string WrapInDocumentTags(string text)
        {
            StringBuilder readText = new StringBuilder(@"<DOCUMENT>");
            readText.AppendLine();
            readText.AppendLine(text);
            readText.AppendLine("</DOCUMENT>");
            return readText.ToString();
        }


        /// <summary>
        /// Splits a text containing nested formulas and variables and returns a list of each formula and variable
        /// </summary>
        /// <param name="text">The string containing a list of formulas</param>
        /// <returns>A list containing the string for each individual formula and variable name
        ///          (strips away the square brackets and equal signs)</returns>
        internal static List<ParsedFormula> ParseFormulasFromText(string text)
        {
            // Thin wrapper, kept as the name used by callers; all parsing is in
            // ParseFormulaMatches.
            return ParseFormulaMatches(text);
        }

        /// <summary>
        /// Parses each stored response separately and concatenates the results in response order,
        /// so a formula split across two responses is not joined.
        /// </summary>
        internal static List<ParsedFormula> ParseFormulasFromResponses(AmyWrapperBase ModelFileWrapper)
        {
            List<ParsedFormula> lines = new List<ParsedFormula>();
            StringBuilder sb;
            List<string> responses = ModelFileWrapper.AllResponses();
            foreach (var item in responses)
            {
                sb = new StringBuilder(item);
                lines.AddRange(ParseFormulasFromText(sb.ToString()));
            }

            return lines;
        }

        /// <summary>
        /// Each match needs "[name]=" and at least one newline-ended line after it. The repeated
        /// line group is greedy and '.' stops only at line breaks, so one match runs on through
        /// every following newline-ended line. Text after the final newline is never included.
        /// </summary>
        internal static List<ParsedFormula> ParseFormulaMatches(string llmText)
        {
            List<ParsedFormula> models = new List<ParsedFormula>();

            var equationMatches = Regex.Matches(llmText, @"\[(.*?)\]\=((.*)\n)+");

            foreach (Match m in equationMatches)
            {
                if (!m.Success)
                    continue;

                ParsedFormula previousModel = ProcessMatch(m.Value);
                if (previousModel != null)
                    models.Add(previousModel);
            }

            return models;

        }

        /// <summary>
        /// Splits at the first '=' only, so '=' inside the formula survives. Returns null when
        /// there is no '=' at all.
        /// </summary>
        private static ParsedFormula ProcessMatch(string m)
        {
            string[] split = m.Split(new[] { '=' }, 2);
            if (split.Length == 2)
            {
                string formula = split[1].Trim();
                string name = split[0].Trim();
                // Strips Markdown bold from the name. For example, "**[Revenue]**" loses its
                // trailing stars here and its leading "**" below, leaving "[Revenue]".
                name = name.TrimEnd(new char[] { '*' });
                string units = string.Empty;

                if (name.StartsWith("**"))
                    name = name.Substring(2);
                // A name written as "[Rate][]" becomes "[Rate]", because the regexes' lazy
                // "(.*?)\]\=" lets "[]" end up inside the name.
                if (name.EndsWith("][]"))
                    name = name.Substring(0, name.Length - 2);

                // Searches the whole text, name included. The first {...} becomes the units, and
                // the formula is cut at its first '{': "[Sales]=P*Q {USD}" gives units "USD" and
                // formula "P*Q".
                MatchCollection unitsMatches = replacementPopulatedRegex.Matches(m);
                if (unitsMatches.Count > 0)
                {
                    units = unitsMatches[0].Groups[1].Value;
                    formula = formula.Split(new[] { '{' }, 2)[0].Trim();
                }

                // The name passed here still has its brackets, so ParseRecursive compares subtrees
                // with "[Revenue]", not "Revenue".
                formula = ParseEquation(name, formula);

                // The constant flag depends on the whole trimmed text ending in "[]", e.g.
                // "[Rate]=5[]". Such a trailing "[]" stays in the formula text.
                bool isConstant = m.Trim().EndsWith("[]");

                // Trim strips every leading and trailing '[' and ']', giving the bare name stored
                // on the result.
                return new ParsedFormula(name.Trim(new[] { '[', ']' }), formula, units, isConstant);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces a multiplication or division by the named variable itself with a multiplier placeholder.
        /// </summary>
        private static string ParseEquation(string name, string formula)
        {
            // Formulas without '*' or '/' skip the parser and come back unchanged.
            if (formula.Contains("*") || formula.Contains("/"))
            {
                var tree = Parser.ParserCached.ParserTreeFor(formula);
                return ParseRecursive(name, tree);

            }
            return formula;
            
        }

        /// <summary>
        /// Rebuilds the formula by concatenating the token text of every leaf in order, adding no
        /// separators. For an operator node whose first child is "*" or "/", the code checks the
        /// child at index 2. If it rebuilds to exactly the name, the whole subtree is replaced by
        /// "*_multiplier" or "/_multiplier", dropping its other children.
        /// </summary>
        private static string ParseRecursive(string name, Parser.ParseNode tree)
        {
            StringBuilder sb = new StringBuilder();

            if (tree.Token.Type == Parser.TokenType.Operator)
            {
                Parser.ParseNode opNode = tree.Nodes[0];
                if (opNode.Token.Text == "*" || opNode.Token.Text == "/")
                {
                    if (ParseRecursive(name, tree.Nodes[2]) == name)
                    {
                        return opNode.Token.Text + "_multiplier";
                    }
                }

            }
            // Only leaves return their own token text; inner nodes return their children's text
            // joined.
            if (tree.Nodes.IsPopulated())
            {
                for (int i = 0; i < tree.Nodes.Count; i++)
                {
                    sb.Append(ParseRecursive(name, tree.Nodes[i]));
                }
                return sb.ToString();  
            }   
            return tree.Token.Text;
            
        }

        /// <summary>
        /// Uses the dictionary as given, with existing calculated nodes only moved and no
        /// calculation wrapping.
        /// </summary>
        internal static void ImportFormulas(IProject project, MainScreen mainScreen, Dictionary<string, List<string>> linkedFormulas, Func<string, bool> IsValidOBXExpression)
        {
            ImportFormulas(project, mainScreen, linkedFormulas, IsValidOBXExpression, false, false);
        }

        internal static void ImportFormulas(IProject project, MainScreen mainScreen, List<string> formulas, Func<string, bool> IsValidOBXExpression, bool useExistingNodes)
        {
            Dictionary<string, List<string>> linkedFormulas = new Dictionary<string, List<string>>
            {
                {"", formulas},
            };

            ImportFormulas(project, mainScreen, linkedFormulas, IsValidOBXExpression, useExistingNodes, false);
        }

        internal static void ImportFormulas(IProject project, MainScreen mainScreen, List<string> formulas, Func<string, bool> IsValidOBXExpression)
        {
            ImportFormulas(project, mainScreen, formulas, IsValidOBXExpression, false);
        }

        /// <summary>
        /// Resolves a dotted path such as "Costs.Fixed". A full-name hit is returned as is.
        /// Otherwise the top-level group for the first part is found or created at index count. The
        /// code then walks down the existing children and creates at most one new group, for the
        /// first unmatched part, under the deepest match. So "Costs.Fixed.Rent" with only "Costs"
        /// present yields a new "Fixed" under Costs.
        /// </summary>
        private static IGroupNode GetGroupByName(string section, IProject project, int count)
        {
            IGroupNode section_node = project.GetGroupOfFullyQualifiedName(section);
            if (section_node == null)
            {
                string[] sectionNames = section.Split('.');
                IGroupNode topFolder = project.TopLevelGroups.Where(e => e.Name == sectionNames[0]).FirstOrDefault();
                // With a one-part name whose top-level group exists but failed the full-name
                // lookup, nothing is assigned and null is returned; ImportFormulas then falls back
                // to the unallocated group.
                if (topFolder == null)
                {
                    section_node = project.NodeFactory.GroupNode(project);
                    section_node.Name = sectionNames[0];
                    project.TopLevelNodes.Insert(count, section_node);
                    topFolder = section_node;
                }
                if (sectionNames.Count() > 1)
                {
                    // Starts at 1 because index 0 is the top-level folder already resolved; Count
                    // > 1 keeps sectionNames[1] in range on the first pass.
                    int foldersMatchCount = 1;
                    IGroupNode currentLastNode = topFolder;
                    IGroupNode tempNode;
                    // finding out how many of the folders in the section name match up with the parts of the model
                    do
                    {
                        tempNode = currentLastNode.Children.OfType<IGroupNode>().Where(e => e.Name == sectionNames[foldersMatchCount]).FirstOrDefault();
                        if (tempNode != null)
                        {
                            currentLastNode = tempNode;
                            foldersMatchCount++;
                        }
                    } while (foldersMatchCount < sectionNames.Length && tempNode != null);
                    // Created even when every part matched, in which case it stays unnamed under
                    // the deepest match.
                    section_node = project.NodeFactory.GroupNode(project);
                    // adding in the remaining folders into the model
                    if (foldersMatchCount < sectionNames.Length)
                        section_node.Name = sectionNames[foldersMatchCount];
                    section_node.MoveToGroup(currentLastNode);
                }
            }
            return section_node;
        }


        /// <summary>
        /// A null group leaves the node where it is.
        /// </summary>
        internal static void MoveNodeToGroupPath(IEquationNode parentNode, string section, IProject project, int count)
        {
            IGroupNode newSection = GetGroupByName(section, project, count);
            if (newSection != null)
                parentNode.MoveToGroup(newSection);
        }

        /// <summary>
        /// True for rows in a header group with no internal equation, which the import treats like
        /// inputs rather than calculations.
        /// </summary>
        private static bool IsHeaderOrUnderLineGroupNode(IEquationNode eqNode)
        {
            return eqNode.Group.IsHeaderGroup && string.IsNullOrEmpty(eqNode.EquationOBXInternal);
        }

        /// <summary>
        /// Imports each section's formulas into nodes matched by name, creating or converting nodes
        /// as needed.
        /// </summary>
        internal static void ImportFormulas(IProject project, MainScreen mainScreen, Dictionary<string, List<string>> linkedFormulas, Func<string, bool> IsValidOBXExpression, bool useExistingNodes, bool areCalculations)
        {
            // Alerts are muted for the whole import and the earlier setting is restored in
            // finally, even if a formula throws.
            bool previousSuppressAlerts = ModelMaker.UIGlobals.SuppressAlerts;
            ModelMaker.UIGlobals.SuppressAlerts = true;
            // New top-level groups are inserted from position 3 onward. count rises whenever a
            // section added one, so new sections keep their text order.
            int count = 3;

            try
            {
                foreach (string section in linkedFormulas.Keys)
                {
                    int initialSectionCount = project.TopLevelGroups.Count();
                    // Comparing the top-level count before and after shows whether the lookup
                    // created a folder.
                    var section_node = GetGroupByName(section, project, count);
                    if (project.TopLevelGroups.Count() > initialSectionCount)
                        count += 1;
                    if (section_node == null)
                        section_node = project.UnallocatedGroup;

                    foreach (string formulaText in linkedFormulas[section])
                    {
                        // Names are compared upper-cased, so "revenue" in the text finds a node
                        // named "Revenue"; only the first such node is used.
                        UpperNameMatcher match = new UpperNameMatcher();
                        ParsedFormula formula = ProcessMatch(formulaText);
                        match.UpperName = formula.GetName().ToUpper();
                        var matches = project.EquationNodes().Where(match.MatchesUpperName);
                        IEquationNode node = null;

                        if (matches.Any())
                        {
                            node = matches.First();

                            // The node is only moved into the section, keeping its equation, in
                            // three cases. One is when useExistingNodes is false and the node is a
                            // calculation rather than an input, placeholder or header/underline
                            // row. The others are a balance that is a report line item, or a
                            // sum-of-above row. In every other case the formula text is applied
                            // below.
                            if ((!useExistingNodes && !node.IsInput && !node.IsPlaceholder && !IsHeaderOrUnderLineGroupNode(node)) ||
                                (node.IsBalance && node.IsReportLineItem)
                                || node.IsSumOfAbove)
                            {
                                node.MoveToGroup(section_node);
                                continue;
                            }
                        }

                        // "<%=" marks balance (stock) code, so the node must be a balance. A new
                        // one is added, or a non-stock node is converted.
                        if (formula.GetFormula().Contains("<%="))
                        {
                            if (node == null)
                            {
                                node = project.AddNewBalance();
                                node.MoveToGroup(section_node);
                                node.Name = formula.GetName();
                            }

                            else if (!(node is IStockNode))
                            {
                                // The conversion returns replacement nodes, and the first becomes
                                // the node to fill.
                                node = mainScreen.CmdChangeToBalance(new List<INode> { node }).FirstOrDefault();
                                node.MoveToGroup(section_node);
                            }

                            if (!string.IsNullOrEmpty(formula.GetUnits()))
                            {
                                node.Units = new Unit(formula.GetUnits());
                            }

                            // Without areCalculations, or when the code already begins with "<",
                            // the text goes in as written. Otherwise it is wrapped as
                            // "<Name.ValueDt><%=formula%>", e.g. "<Cash.ValueDt><%=...%>" for
                            // Cash. Any node then named "<Cash.ValueDt>" is moved to the inputs
                            // group.
                            if (!areCalculations || formula.GetFormula().StartsWith("<"))
                                FillInBalanceWithOBXCode(node, formula.GetFormula(), IsValidOBXExpression);
                            else
                            {
                                ExactNameMatcher transferEqFill = new ExactNameMatcher();
                                transferEqFill.ExactName = $"<{formula.GetName()}.ValueDt>";
                                string newLastLine = $"{transferEqFill.ExactName}<%={formula.GetFormula()}%>";
                                FillInBalanceWithOBXCode(node, newLastLine, IsValidOBXExpression);
                                var newOutPutLine = project.EquationNodes().Where(transferEqFill.MatchesExactName).FirstOrDefault();
                                var inputsGroup = project.InputsGroup;
                                if (newOutPutLine != null && inputsGroup != null)
                                {
                                    newOutPutLine.MoveToGroup(project.InputsGroup);
                                }
                            }


                        }
                        else
                        {
                            if (node == null)
                            {
                                node = project.AddNewVariable();
                                node.MoveToGroup(section_node);
                                node.Name = formula.GetName();
                            }
                            if (node is IStockNode)
                            {
                                // A formula without "<%=" must live on a flow, so stock nodes are
                                // converted first.
                                mainScreen.CmdChangeToFlow(new List<INode> { node });
                            }

                            if (!string.IsNullOrEmpty(formula.GetUnits()))
                            {
                                node.Units = new Unit(formula.GetUnits());
                            }
                            node.MoveToGroup(section_node);
                            FillInBalanceWithOBXCode(node, formula.GetFormula(), IsValidOBXExpression);
                        }

                        // Renaming with the text's spelling makes a case-insensitive match take
                        // the casing from the text.
                        node.Name = formula.GetName();
                        // The constant flag is only applied to inputs and placeholders; calculated
                        // nodes ignore it.
                        if (node.IsPlaceholder || node.IsInput)
                        {
                            node.IsConstant = formula.GetIsConstant();
                        }
                    }
                }
            }
            finally
            {
                ModelMaker.UIGlobals.SuppressAlerts = previousSuppressAlerts;
            }
        }

        /// <summary>
        /// Decides how formula text lands on a node. A valid expression becomes the equation.
        /// Anything else is tried as a braced value list. Text that cannot be applied is kept as
        /// the node's comment, so it is not lost.
        /// </summary>
        private static void FillInBalanceWithOBXCode(IEquationNode node, string formula, Func<string, bool> IsValidOBXExpression)
        {
            double val;
            formula = formula.Trim();

            if (IsValidOBXExpression(formula))
            {
                // For a percent input or placeholder, a bare number is read as a percentage and
                // divided by 100, so "5" is stored as "0.05". Parsing and printing use the current
                // culture.
                if (node.HasUnits && node.Units.IsPercent && (node.IsInput || node.IsPlaceholder))
                {
                    if (double.TryParse(formula, out val))
                        node.EquationLocal = (val / 100D).ToString();
                    else
                        node.EquationLocal = formula;
                }
                else
                    node.EquationLocal = formula;
            }
            else if (BracedValueHelper.ParseBracedList("{" + formula + "}") is string[] rhs)
            {
                // Wrapping in braces lets "1,2;3" parse as the list ["1","2","3"]. If the node
                // rejects the list, or setting it fails, the text is stored as a comment instead.
                if (BracedValueHelper.ApplyListValues(node, rhs))
                    return;

                node.Comment = formula;
            }
            else
            {
                node.Comment = formula;
            }
        }

        public static void AddFormulasToModel(string text, MainScreen mainScreen, IProject project, Dispatcher uIDispatcher, Func<string, bool> IsValidOBXExpression)
        {
            AddFormulasToModel(text, mainScreen, project, uIDispatcher, IsValidOBXExpression, false);
        }

        /// <summary>
        /// The text is parsed on the caller's thread. The Task then marshals the import onto the UI
        /// dispatcher with Invoke, which blocks the task until the import ends. With waitForTask
        /// the caller blocks too; otherwise it returns at once.
        /// </summary>
        public static void AddFormulasToModel(string text, MainScreen mainScreen, IProject project, Dispatcher uIDispatcher, Func<string, bool> IsValidOBXExpression, bool waitForTask)
        {
            Dictionary<string, List<string>> linkedFormulas = GetLinkedFormulas(text);
            void inner()
            {
                TextConverter.ImportFormulas(project, mainScreen, linkedFormulas, IsValidOBXExpression);
            }
            Task task = new Task(() => uIDispatcher.Invoke(inner));
            task.Start();
            if (waitForTask)
                task.Wait();
        }

        /// <summary>
        /// Has the main screen build the preview of the project's reports, after formulas and
        /// reports have been added.
        /// </summary>
        internal static void CreatePreview(MainScreen mainScreen, bool show)
        {
            // Passes show straight through, with nothing added here.
            mainScreen.CmdCreatePreview(show);
        }

        /// <summary>
        /// Each value keeps its name and formula. With CRLF text the '\r' stays at the end of a
        /// value, whereas ParseFormulaeText trims it. For example, "[Total]=Price*Qty\n[Tax]=0.2"
        /// gives "[Total]=Price*Qty" and "[Tax]=0.2".
        /// </summary>
        public static List<string> GetFormulas(string text)
        {
            Match match = null;

            List<string> parts = new List<string>();
            // Matches "[name]=" followed by text that can hold bracketed references not followed
            // by "=", up to a newline or the end of the text. Each whole "[name]=formula" is
            // returned.
            var bigMatch = Regex.Matches(text, @"\[(.*?)\]\=([^\[\]]*?(?:\[[^\]]*?\](?!\=))*)(?=\n|\z)");
            foreach (Match m in bigMatch)
            {
                if (m.Success)
                    match = m;
                else
                    continue;

                parts.Add(match.Value);
            }

            return parts;
        }

        private static Dictionary<string, List<string>> GetLinkedFormulas(string text)
        {
            return ParseFormulaeText(text);
        }

        private static Dictionary<string, List<string>> ParseFormulaeText(string llmText)
        {
            Regex subsectionFormulas;
            Dictionary<string, List<string>> sectionAndSubsections = new Dictionary<string, List<string>>();
            var sectionMatches = new Regex("/\\*((?:.|\n)*?)\\*/", RegexOptions.Singleline);
            var varFormulas = new Regex(@"\[(.*?)\]\=([^\[\]]*?(?:\[[^\]]*?\](?!\=))*)(?=\n|\z)", RegexOptions.Multiline);
            // Picks up plain "Margin=Revenue-Costs" lines. A line starting with '[' or containing
            // '<' or '%' before its first '=' does not match.
            subsectionFormulas = new Regex(@"^([^\[\]\<\%\n=]+=[^\[\]\<\%]*?(?:\[[^\]]*?\](?!\=))*)(?=\n|\z)", RegexOptions.Multiline);

            string activeSection = null;
            var smatch = sectionMatches.Matches(llmText);

            // If there are no sections, returns the list of formulas in the default section, 
            // which is the section with a blank name
            if (smatch.Count == 0) 
            {

                sectionAndSubsections.Add("", GetFormulas(llmText));
                return sectionAndSubsections;
            }

            foreach (Match sec in smatch)
            {
                activeSection = sec.Groups[1].Value.Trim();
                List<string> formulas = new List<string>();

                // a section has subsections until the next occurance of /*
                int startIndex = sec.Index + sec.Length;
                int endIndex = llmText.IndexOf("/*", startIndex);
                string sectionText = endIndex == -1 ? llmText.Substring(startIndex) : llmText.Substring(startIndex, endIndex - startIndex);

                // Within a section, each whole "[name]=formula" is added, as GetFormulas adds it,
                // and then each line that starts with an unbracketed "name=formula" and holds no
                // "<" or "%", in two passes rather than in text order.
                foreach (Match match in varFormulas.Matches(sectionText))
                {
                    formulas.Add(match.Value.Trim());
                }
                foreach (Match match in subsectionFormulas.Matches(sectionText))
                {
                    formulas.Add(match.Groups[1].Value.Trim());
                }
                if (formulas.IsPopulated())
                {
                    sectionAndSubsections.Add(activeSection, formulas);
                }   
                
            }
            return sectionAndSubsections;
        }

        /// <summary>
        /// Prepares and adds new reports to the model
        /// </summary>
        public static void AddReportsToModel(string text, Dispatcher uIDispatcher, IProject project, MainScreen mainScreen, Func<string, bool> isValidOBXFormula)
        {
            // Titles and entries are gathered first, then all reports are made in one pass on the
            // UI thread.
            List<ReportSection> reportsInfo = new List<ReportSection>();
            // Uses the same greedy newline-ended line pattern as ParseFormulaMatches, so one match
            // runs on through every following line that ends in a newline.
            Regex reports = new Regex(@"\[(Report.*?)\]\=((.*)\n)+");
            if (!reports.IsMatch(text)) return;
            foreach (Match matchedSection in reports.Matches(text))
            {
                Regex titleRegex = new Regex(@"\[(.*?)\]", RegexOptions.Singleline);
                Match titleMatch = titleRegex.Match(matchedSection.Value);
                // The title is the text in the first brackets, e.g. "Report Income" from "[Report
                // Income]=". Blocks without a title are skipped.
                String title = titleMatch.Success ? titleMatch.Groups[1].Value : null;
                if (string.IsNullOrEmpty(title))
                    continue;
                ReportSection newReport = new ReportSection(title);
                reportsInfo.Add(newReport);
                // Singleline lets '.' cross line breaks, so everything after the first '=' becomes
                // the entry text.
                Regex lineItems = new Regex(@"=(.*)", RegexOptions.Singleline);
                Match lineMatch = lineItems.Match(matchedSection.Value);
                string reportLine = lineMatch.Success ? lineMatch.Groups[1].Value.Trim() : string.Empty;

                newReport.AddEntries(GetReportLines(reportLine));
            }
            // Invoke runs MakeReports on the UI thread, and Wait makes the caller block until
            // every report exists.
            Task task = new Task(() => uIDispatcher.Invoke(
                () =>
                {
                    InnerInner();
                }));
            task.Start();
            task.Wait();

            void InnerInner()
            {
                MakeReports(project, mainScreen, reportsInfo, isValidOBXFormula);
            }
        }

        /// <summary>
        /// Braces are removed and the text is split on ',' and ';'. Items whose very first
        /// character is '[' are dropped, and the check runs before trimming, so " [Cost]" after ",
        /// " is kept. Every entry gets index 0.
        /// </summary>
        private static List<ReportEntry> GetReportLines(string reportLine)
        {
            string[] items = reportLine.Replace(@"{", string.Empty).Replace(@"}", string.Empty).Split(new string[] { @",", @";" }, StringSplitOptions.RemoveEmptyEntries);
            List<ReportEntry> currentItemInfo = new List<ReportEntry>();


            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i];
                if (!item.StartsWith(@"["))
                {
                    item = item.Trim().TrimEnd(new char[] { ',', ':' }); 
                    // "'HEADER<h>Assets</h>" gives an entry named "Assets" with format "HEADER". A
                    // header or underline item without its tag pair adds nothing.
                    if (item.StartsWith("'HEADER"))
                    {
                        string headerName = Regex.Match(item, @"<h>(.*?)<\/h>")?.Groups[1].Value;
                        if (!string.IsNullOrEmpty(headerName))
                        {
                            currentItemInfo.Add(new ReportEntry(headerName, 0, "HEADER"));
                        }
                    }
                    else if (item.StartsWith("'UNDERLINE"))
                    {
                        string underlineNum = Regex.Match(item, @"<u>(.*?)</u>")?.Groups[1].Value;
                        if (!string.IsNullOrEmpty(underlineNum))
                        {
                            currentItemInfo.Add(new ReportEntry(underlineNum, 0, "UNDERLINE"));
                        }
                    }
                    else
                    {
                        // Any other item is a plain line with an empty format name and its
                        // brackets left as they are.
                        currentItemInfo.Add(new ReportEntry(item, 0));
                    }

                }
            }
            return currentItemInfo;
        }

        /// <summary>
        /// Returns the file's text prefixed with "&lt;CUSTOMDOC&gt;", followed by the reader's own
        /// tag. Unknown extensions throw ArgumentException.
        /// </summary>
        public static string GetTextFromDoc(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException("Invalid path");
            string readText;
            string fileEXT = System.IO.Path.GetExtension(filePath).ToLower();

            switch (fileEXT)
            {
                case ".pdf":
                    readText = "<CUSTOMDOC>" + GetTextFromPdf(filePath); break;
                case ".docx":
                case ".xls":
                case ".xlsx":
                    // ".docx", ".xls" and ".xlsx" are opened through Word by GetTextFromXls.
                    readText = "<CUSTOMDOC>" + GetTextFromXls(filePath); break;
                case ".xlsm":
                    // ".xlsm" is read as raw file text, not converted through an Office
                    // application.
                    readText = "<CUSTOMDOC>" + File.ReadAllText(filePath); break;
                default:
                    // Other ".xls" variants, such as ".xlsb", go through the Excel-to-CSV path.
                    if (fileEXT.StartsWith(".xls"))
                        readText = "<CUSTOMDOC>" + ExtractDataFromSpreadsheet(filePath);
                    else
                        throw new ArgumentException(@"sheets of this format are not yet supported" + fileEXT);
                    break;
            }

            return readText;
        }

        /// <summary>
        /// Generates a list of subsections in the project and the equations in each subsection as Amy would
        /// be able to read it as a string.
        /// </summary>
        public static string ListOfSectionsAndCalculationNames(IProject project)
        {
            StringBuilder sb = new StringBuilder();
            var topLevel = project.TopLevelGroups
                .Where(x => x.IsInputsGroup == false);

            foreach (IGroupNode group in topLevel)
            {
                sb.AppendLine(ListOfSectionsAndNames(group));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gives "" when the project has no inputs group.
        /// </summary>
        public static string ListOfSectionsAndNamesInInputs(IProject project)
        {
            var inputsTopLevel = project.TopLevelGroups.Where(item => item.IsInputsGroup == true).FirstOrDefault();
            if (inputsTopLevel == null)
                return string.Empty;
            return ListOfSectionsAndNames(inputsTopLevel);
        }

        public static string ListOfSectionsAndNames(IGroupNode groupNode)
        {
            string sectionName = groupNode.FullyQualifiedName;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"/*{sectionName}*/");
            foreach (var item in groupNode.Children.OfType<IEquationNode>())
            {
                var nodeStr = "[" + item.Name + "]";
                sb.AppendLine(nodeStr);
            }
            foreach (var item in groupNode.Children.OfType<IGroupNode>())
            {
                if (item.IsModelConstantsGroup == false)
                {
                    sb.AppendLine(ListOfSectionsAndNames(item));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Lists the calculated variables of a section, and optionally of its subsections, with their equations.
        /// </summary>
        internal static string BuildSectionSummary(IGroupNode groupNode, bool includeSubsections, bool includeAmyEquations)
        {
            StringBuilder sb = new StringBuilder();
            if (groupNode.IsTopLevelNode)
                sb.AppendLine("/*" + groupNode.Name);
            else
                sb.AppendLine("[-" + groupNode.Name);
            foreach (var item in groupNode.Children.OfType<IEquationNode>().Where(x => !x.IsInput && !x.IsPlaceholder))
            {
                sb.Append(item.Name);
                sb.Append('=');
                sb.AppendLine(item.EquationOBXInternal);
            }
            if (includeSubsections)
            {
                foreach (var item in groupNode.Children.OfType<IGroupNode>())
                {
                    sb.AppendLine(BuildSectionSummary(item, true, includeAmyEquations));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Includes all top-level groups, the inputs group among them.
        /// </summary>
        internal static string BuildProjectSummary(IProject project, bool includeAmyEquations)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in project.TopLevelGroups)
            {
                sb.AppendLine(BuildSectionSummary(item, true, includeAmyEquations));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Pages are numbered from 1 and their text is appended with no separator between pages.
        /// The using block disposes the reader, even if extraction throws.
        /// </summary>
        private static string GetTextFromPdf(string filePath)
        {
            using (PdfReader reader = new PdfReader(filePath))
            {
                StringBuilder readText = new StringBuilder(@"<PDF>");
                readText.AppendLine();
                for (int page = 1; page <= reader.NumberOfPages; page++)
                {
                    readText.Append(PdfTextExtractor.GetTextFromPage(reader, page));
                }

                return readText.ToString();
            }

        }

        /// <summary>
        /// Opens the file in a hidden Word instance with conversion prompts off and read-only on.
        /// The text is taken from the document content under a "&lt;WORD&gt;" prefix, then the
        /// document is closed and Word quits.
        /// </summary>
        private static string GetTextFromXls(string filePath)
        {
            var application = new WordApplication();
            application.Visible = false;
            WordDocument document = application.Documents.Open(filePath, false, true);
            string readText = @"<WORD>" + document.Content.Text;
            document.Close();
            application.Quit();

            return readText;

        }

        /// <summary>
        /// Each section becomes a new report in the project's list, titled with the section name.
        /// Each entry becomes a line for the node of that name, and a variable node is made when
        /// none exists. Header and underline entries keep their format name on the line.
        /// </summary>
        private static void MakeReports(IProject project, MainScreen mainScreen, List<ReportSection> reportInfo, Func<string, bool> IsValidOBXExpression)
        {
            
            foreach (var report in reportInfo)
            {
                IReport newReport = project.NodeFactory.Report(project);
                project.Reports.Add(newReport);
                newReport.Title = report.GetSectionName();

                foreach (var reportItem in report.GetEntries())
                {
                    if (string.IsNullOrEmpty(reportItem.GetName()))
                    {
                        // An entry with an empty name gets a report header named "Empty" and no
                        // node lookup.
                        project.NodeFactory.ReportHeader(newReport).Name = "Empty";
                        continue;
                    }
                    var incomeNode = project.FindEqnNodeByName(reportItem.GetName());
                    if (incomeNode == null)
                    {
                        incomeNode = project.NodeFactory.VariableNode(project);
                        incomeNode.Name = reportItem.GetName();
                    }

                    var reportLine = project.NodeFactory.ReportLine(incomeNode, newReport);
                    if (!string.IsNullOrEmpty(reportItem.GetFormatName()))
                    {
                        reportLine.ReportFormatName = reportItem.GetFormatName();
                    }
                    newReport.AddLine(reportLine);
                }
            }
        }

        /// <summary>
        /// Gets the names of the placeholder lines in the model's reports together with their standard descriptions.
        /// </summary>
        /// <param name="project">The current model</param>
        /// <param name="varyingNamesIncluded">Set to true to skip the reports whose title starts with "Guide"</param>
        /// <param name="includeUnits">Set to true to use the un-negated line names</param>
        /// <returns>A dictionary of line names and the "FullName" of their standard descriptions</returns>
        internal static Dictionary<string, string> GetReportedPlaceholderNames(IProject project, bool varyingNamesIncluded, bool includeUnits)
        {
            Dictionary<string, string> reportFSmatch = new Dictionary<string, string>();
            foreach (var report in project.Reports)
            {
                if (varyingNamesIncluded && report.Title.StartsWith("Guide"))
                    continue;
                for (int i = 0; i < report.ReportLines.Count; i++)
                {
                    var line = report.ReportLines[i];
                    if (line.AssociatedSchematicNode == null)
                        continue;
                    if (line.IsSumOfAbove || !line.AssociatedSchematicNode.IsPlaceholder)
                        continue;
                    string name;
                    if (includeUnits) name = line.UnNegatedName; else name = line.Name;
                    if (!reportFSmatch.ContainsKey(name))
                    {
                        INodeMeaning desc = line.AssociatedSchematicNode.StandardDescription;
                        if (desc == null)
                        {
                            reportFSmatch.Add(name, string.Empty);
                            continue;
                        }
                        reportFSmatch.Add(name, desc.FullName);
                    }
                }
            }
            return reportFSmatch;
        }
        /// <summary>
        /// Builds a fresh time node and hands it to the main screen as the simulation time axis,
        /// with the start date, step and number of periods given.
        /// </summary>
        internal static void SetTimeAxis(IProject project, MainScreen mainScreen, DateTime startDate, int periods, timeStep newTimeStep)
        {
            ITimeNode time_node = NodeFactory.Instance.TimeNode();
            time_node.StartDate = startDate;
            time_node.TimeStep = newTimeStep;
            time_node.NumberOfPeriods = periods;

            mainScreen.UpdateTime(project, new Dictionary<TimeAxis, ITimeNode>()
                        {
                            {TimeAxis.SimTime, time_node }
                        });
        }

        /// <summary>
        /// Gets the placeholder nodes that have no equation.
        /// </summary>
        /// <param name="project">The project upon which to apply this method</param>
        /// <returns>The list of equation nodes</returns>
        internal static IEnumerable<IEquationNode> GetEmptyPlaceholderNodes(IProject project)
        {
            // Deferred LINQ: the filter runs each time the result is enumerated, so it reflects
            // the project at that moment.
            return project.EquationNodes().Where(item => item.IsPlaceholder && string.IsNullOrEmpty(item.EquationOBXInternal));
        }

        /// <summary>
        /// Returns the names of the nodes that have an equation or are sums of the lines above
        /// </summary>
        /// <param name="project">The project currently being worked on</param>
        /// <returns>List of node names</returns>
        internal static List<string> GetFormulaNodeNames(IProject project)
        {
            // Sum-of-above rows are counted even when they have no equation text.
            return project.EquationNodes().Where(item => !string.IsNullOrEmpty(item.EquationOBXInternal) || item.IsSumOfAbove).Select(item => item.Name).ToList();
        }
            
        internal static List<string> GetAllNodeNames(IProject project)
        {
            // Lists every equation node's name in project order, duplicates included.
            return project.EquationNodes().Select(item => item.Name).ToList();
        }

        /// <summary>
        /// Gets the names of the nodes in the model that are inputs or placeholders
        /// </summary>
        internal static IEnumerable<string> GetInputOrPlaceholderNames(IProject project)
        {
            // Deferred like GetEmptyPlaceholderNodes; materialise it before changing the nodes
            // while iterating.
            return project.EquationNodes().Where(item => item.IsInput || item.IsPlaceholder).Select(item => item.Name);
        }

        /// <summary>
        /// The three-argument constructor strips a leading '[' and trailing ']' from the name and
        /// sets the format. The two-argument one keeps the name as given, with an empty format.
        /// </summary>
        private sealed class ReportEntry
        {
            private readonly string formatName;
            private readonly string name;
            private readonly int index;

            public ReportEntry(string name, int index)
            {
                this.name = name;
                this.index = index;
                formatName = string.Empty;
            }

            public ReportEntry(string name, int index, string formatName)
            {
                this.name = name.TrimStart(new char[] { '[' }).TrimEnd(new char[] { ']' });
                this.index = index;
                this.formatName = formatName;
            }

            internal string GetFormatName()
            {
                return formatName;
            }

            internal string GetName()
            {
                return name;
            }

            internal int GetIndex()
            {
                return index;
            }
        }

        /// <summary>
        /// Turns "{a,b;c}" text into value arrays and applies them to a node according to its kind.
        /// </summary>
        private sealed class BracedValueHelper
        {
            private static bool IsBraced(string text)
            {
                string trimmed = text.Trim();
                return trimmed.StartsWith("{") && trimmed.EndsWith("}");
            }

            /// <summary>
            /// Returns null unless the trimmed text starts with '{' and ends with '}'. All outer
            /// braces are trimmed, and the split keeps empty and untrimmed pieces, so "{1, 2}"
            /// gives ["1", " 2"].
            /// </summary>
            public static string[] ParseBracedList(string text)
            {
                if (!IsBraced(text))
                    return null;
                return text.Trim().Trim(new char[] { '{', '}' }).Split(new char[] { ',', ';' });
            }

            /// <summary>
            /// Built-in time nodes refuse lists. A dimensioned node accepts them only when it is
            /// constant with exactly one dimension. Otherwise the constant and non-constant paths
            /// make the same call. A false result sends the text to the node's comment.
            /// </summary>
            public static bool ApplyListValues(IEquationNode node, string[] values)
            {
                if (node.IsBuiltInTimeNode)
                    return false;
                if (node.HasDimensions)
                {
                    if (node.IsConstant && node.Dimensions.Count == 1)
                        return ApplyDimensionValues(node, values);
                    return false;
                }
                if (node.IsConstant)
                    return ApplyConstantValues(node, values);
                return ApplyValues(node, values);
            }

            private static bool ApplyConstantValues(IEquationNode node, string[] values)
            {
                try
                {
                    MMElements elements = null;
                    node.AddMultipleInputValues(elements, values);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            private static bool ApplyValues(IEquationNode node, string[] values)
            {
                try
                {
                    MMElements elements = null;
                    node.AddMultipleInputValues(elements, values);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /// <summary>
            /// Pairs values with the dimension's elements in order, up to the shorter length. With
            /// 3 elements and 5 values only the first 3 are set. A failure partway returns false,
            /// but the elements already set keep their values.
            /// </summary>
            private static bool ApplyDimensionValues(IEquationNode node, string[] values)
            {
                try
                {
                    MMDimension dimension = node.Dimensions[0];
                    int count = dimension.Elements.Count;
                    if (count > values.Length)
                        count = values.Length;
                    for (int i = 0; i < count; i++)
                    {
                        MMElements elements = new MMElements(dimension);
                        elements.Add(dimension.Elements[i]);
                        node.AddMultipleInputValue(elements, values[i]);
                    }
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Holds a report title and its entries; GetEntries returns the live list, which AddEntries
        /// appends to.
        /// </summary>
        private sealed class ReportSection
        {
            private readonly string sectionName;
            private readonly List<ReportEntry> entries;

            public ReportSection(string sectionName)
            {
                this.sectionName = sectionName;
                entries = new List<ReportEntry>();
            }

            internal string GetSectionName()
            {
                return sectionName;
            }

            internal List<ReportEntry> GetEntries()
            {
                return entries;
            }

            internal void AddEntries(List<ReportEntry> newEntries)
            {
                GetEntries().AddRange(newEntries);
            }
        }

        /// <summary>
        /// Immutable result of ProcessMatch: the bare name, the formula after unit stripping and
        /// multiplier rewriting, the braced units text, and the trailing "[]" flag.
        /// </summary>
        internal sealed class ParsedFormula
        {
            private readonly string name;
            private readonly string formula;
            private readonly string units;
            private readonly bool isConstant;

            public ParsedFormula(string name, string formula, string units, bool isConstant)
            {
                this.name = name;
                this.formula = formula;
                this.units = units;
                this.isConstant = isConstant;
            }

            public string GetName()
            {
                return name;
            }

            public string GetFormula()
            {
                return formula;
            }

            public string GetUnits()
            {
                return units;
            }

            public bool GetIsConstant()
            {
                return isConstant;
            }
        }

        /// <summary>
        /// Used as a Where predicate; both sides are upper-cased with the current culture.
        /// </summary>
        private sealed class UpperNameMatcher
        {
            public string UpperName;

            internal bool MatchesUpperName(IEquationNode node)
            {
                return node.Name.ToUpper() == UpperName;
            }
        }

        /// <summary>
        /// Uses ordinal, case-sensitive equality, so "&lt;Cash.ValueDt&gt;" must match exactly.
        /// </summary>
        private sealed class ExactNameMatcher
        {
            public string ExactName;

            internal bool MatchesExactName(IEquationNode node)
            {
                return node.Name == ExactName;
            }
        }

    }
}
