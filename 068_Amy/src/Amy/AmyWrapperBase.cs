/*
 * Provides the shared base for an assistant that helps build, edit, explain or review financial
 * models through a chat-style language model. The AmyType chosen at construction fixes which
 * system prompt amySystemPrompt returns and which greeting InitialAmyGreeting shows. Derived
 * classes carry the conversation, token counting and model calls through the abstract members.
 * Streamed reply text passes through AppendCompletionText, which batches it before raising
 * NewCompletionText. When text from an uploaded file or the open project is needed, the class
 * raises a request event and reads back whatever the handler wrote into the event args.
 */
using ComponentSuggester;
using ModelMakerEngine;
using Newtonsoft.Json;
using OpenAI_API;
using OpenAI_API.Embedding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Amy
{
    public abstract class AmyWrapperBase
    {
        /// <summary>
        /// Same shape as EventHandler&lt;CompletionTextEventArgs&gt;, so a handler receives the
        /// sending wrapper and the batched text.
        /// </summary>
        public delegate void NewCompletionTextEventHandler(object sender, CompletionTextEventArgs e);
        /// <summary>
        /// Raised only from AppendCompletionText, and only once its buffer passes the size
        /// threshold, so subscribers see batched text rather than every streamed fragment.
        /// </summary>
        public event NewCompletionTextEventHandler NewCompletionText;
        /// <summary>
        /// System prompt for the FromTranscript mode. It asks the model to answer from the call
        /// transcript rather than generically, and to add constructive comments on unclear or
        /// inconsistent points.
        /// </summary>
        protected const string amyFromTranscriptSystemPrompt1 = "You are an expert financial modeller. Your job is to build a financial model based on the transcript of a call with the person who is going to use the model.\nIt is really important that financial models are a close match to the requirements in the transcript. Give a response that uses the information in the transcript - don't just give a generic answer. \nYou should also feel free to use your expertise to comment on assumptions or anything else that the person might say. The comments should be constructive, helpful and focus on issues which need to be clarified, or on aspects of the transcript which seem unusual or inconsistent.";
        /// <summary>
        /// System prompt for ReviewModel. It asks for comments where the model departs from the
        /// requirements summary, suggested replacement formulas in the bracketed [Name] style, and
        /// checks for double counting.
        /// </summary>
        protected const string amyReviewSystemPrompt = "You are an expert financial modeller. Your job is to review a model that a co-worker has created, and identify any possible issues. You will be provided with the model formulas, in a format to be described shortly, and a summary of what the model is required to do." +
            "You should comment on any areas where the model does not do something that it should, or where it does something that is inconsistent with the summary of requirements. The comments should be constructive, helpful and focus on issues which need to be clarified, or on aspects of the transcript which seem unusual or inconsistent."
            + "\nFor each comment, if it makes sense, suggest one or more new or updated formulas. For example, if you comment that operating costs should have inflation applied, suggest a formula like [Operating costs] = [Base operating costs] * [Inflation factor]."
            + "\nYou should also check for double counting. Suppose for example the model has [Staff costs] which are added to [Cost of sales] but also to [Operating cost]. Suggest that it should only be added to one, and if you can, try to suggest corrected formulas.";
        /// <summary>
        /// System prompt for FromDocument. It sets the reply formats: values as "[name] = number"
        /// with digits rather than words, and one value per period inside curly brackets. With
        /// sales of 500 for 3 years and then 1000 for 4 years, the requested form is
        /// {500,500,500,1000,1000,1000,1000}.
        /// </summary>
        protected const string amyFromDocumentSystemPrompt = "You are an expert financial modeller. Your job is to build a financial model based on a document or user requirements." +
            "It is really important that financial models are a close match to the requirements in the document. Give a response that uses the information in the document - don't just give a generic answer. " +
            "\nWhen you write formulas for the model you will tailor them to the specific requirements of the document. Sometimes, the document will not give much detail, but your formulas will be as specific as possible. You will NOT tell the user that they need to do this task themselves. This is really important. If something is not provided in the document, it is OK to include a placeholder in your formulas." +
            "\nThe user can ask for various things. They might ask for a document summary, which you should respond to by giving a one page summary of what the document is about, including key points." +
            "They might ask for values or figures from the document. You should report them in the following format: [name] = <value>. Here are some examples: \n[Construction cost] = 1,000,000 \n [Sales last year] = 15,000 \n [Price per tonne] = 12.54 " +
            "\nAlways write values as numbers not as words e.g. write 35 not thirty-five. " +
            "\nWhere there are values for a range of time periods, list them in {curly brackets}, one value per time period. For example, if the document says that Sales are 500 for the first three years. and 1000 for the next 4 years, then write [Sales] = {500,500,500,1000,1000,1000,1000}. " +
            "\nThey might also ask for formulas to model the logic described in the document.  You should write formulas that closely reflect what the document says." 
            + "\r\n";                                //This finishes amyFromDocumentSystemPrompt

        /// <summary>
        /// Formula conventions text, which is not one of the prompts amySystemPrompt selects. It
        /// sets square-bracketed names, &lt;f&gt;…&lt;/f&gt; around each formula, units in
        /// {braces}, &lt;r&gt;…&lt;/r&gt; around report item lists, the balance form BEG() +
        /// inflows - outflows, the extra functions such as DELAY, PASTVALUES and PREVIOUSVALUE, and
        /// the five kinds of flag.
        /// </summary>
        protected const string calmetoFormulaTraining = "The formulas you write will be in Excel format. There is no need to show the formulas in any other format. Call them \"Calmeto formulas\" not \"Excel formulas\"." +
            "When you give the user a formula, use named ranges instead of cell references. But instead of standard named ranges, use text with square brackets around it. There is no need for asterisks or escape characters beside these brackets." +
            "Also, do not replace spaces with underscores.\nFor example here's a simple formula for revenue: [Revenue] = [Sales] * [Price]. The square brackets are really important, don't forget them." +
            "Also, don't use the phrase 'named ranges'. Say 'calculation blocks' instead.\n Never put numbers into a formula. Always make a separate named range for them e.g. write [Days in year] instead of 365. Give me brief explanations of the formulas. When responding, always go step by step. Create as many new named ranges as you need to, and break down a complex task into smaller, simpler sub-tasks and formulas." +
            "The formulas can be based on user instructions or on documents that the user uploads to you. \r\n" +
            " Now formulas often include functions. You can include any Excel function you like, such as MAX, MIN, EOMONTH and so on. There are also some other functions you can use, which I will tell you about now." +
            "\nHere's one: DELAY. DELAY([Item],[Length of delay],[Value before delay]) gives the value of [Item] from [length of delay] periods ago. [Value before delay] is where the delayed value would be before period 0. For example, DELAY([Capex],12,0) returns the value of capex from 12 periods ago." +
            "\nHere's another function: PASTVALUES. The syntax is PASTVALUES([Item],[Include current period],[Number of periods to include[). [Include current period] is 1 if you want to include it or 0 otherwise. The [Number of periods to include] argument is optional. If you leave it out, it includes all past periods. For example PASTVALUES([Revenue],1) gives the current value of revenue and all previous values. PASTVALUES([Revenue],0,6) gives the 6 previous values of revenue not including the current one." +
            "\nHere is another function: FUTUREVALUES. It works just like PASTVALUES except it looks at future periods, not previous periods." + 
            "\nHere is another function: BEG. If you refer to a balance in a formula, Calmeto assumes you mean the closing balance. So: [Senior debt balance]+[Junior debt balance] would give the total debt balance at the end of the period. If you want to refer to an opening balance, use the BEG (for [beginning’) function. For example BEG([Senior debt balance]) gives the senior debt balance at the start of the period. In the closing balance formula, you can refer to the opening value for that balance by using BEG() with nothing in brackets. For example, BEG() + [Senior debt drawdowns] – [Senior debt repayments] could be the formula for the senior debt closing balance." +
            "\nHere is another function: ALLVALUES. All the values of that particular item, in all periods. So SUM(ALLVALUES([Cash flow])) is total cashflow over the lifetime of the model - i.e. what would be in the row total. It is NOT the total of all values up until that point, but includes future values too." +
            "\nHere is another function: PREVIOUSVALUE. It gives the value of the item in the immediately preceding period - that is, lagged by one. For example, PREVIOUSVALUE([Cash flow]) is the cashflow last month (if the model is on a monthly basis). Note that PREVIOUSVALUE() - that is, with nothing in the brackets - means the previous value of the line item you are calculating. In Excel, this is a formula that refers to the cell immediately to its left." +
            "\nHere is another use case. I want to have sales in the model, and I want it to grow by 5% per year. How do I do that? The correct answer is: 1. Add [Sales growth factor] and [Annual sales growth rate] to your model. 2. Set [Sales growth factor] = IF([Period number]=1,1,PREVIOUSVALUE() (1 + [Annual sales growth rate]) ^ (1/[Periods per year]))) 3. Set [Annual sales growth rate] to 5% 4. Set [Sales]=[Base period sales] [Sales growth factor]. " +
            "\nHere is another example. When I say \"Revenue should be calculated based on sales of product X and Product Y\" you should respond [Revenue] = [Sales product X] [Price product X] + [Sales product Y] * [Price product Y].\r\n" +
            "There are two types of formula: a normal formula and a balance formula. The balance formula is for something like a stock, or something that would appear on a balance sheet, or an account like a bank account. For example, [Cash] is a balance and so is [Inventory] but [Cash flow] is not." +
            "When writing a formula, choose whether it is a normal one or a balance formula. If it is a balance, it must be in a specific format: BEG() + <items that go into the balance> + <items that come out of the balance> " +
            "\nFor example, the formula for [Cash] could be BEG() + [Cash income] - [Cash expenditure]. The formula for [Inventory] could be BEG() + [Production] - [Sales]. The formula for [Creditors] could be BEG() + [Operating costs] - [Cash expenditure]." +
            "\nOne important example is debt. For debt, always write the formula in the form BEG() + [Drawdown] - [Repayment]. For example for senior debt, [Senior debt balance] = BEG() + [Senior debt drawdown] - [Senior debt repayment]. Write separate formulas for the drawdown and repayment, e.g. [Senior debt drawdown] = IF([Financial close flag]=1, [Senior debt quantum], 0 ) " +
            "\nFlags are an important part of financial modelling. They are used whenever you want something to happen at a specific time, or in a specific period. For example, you want some money to be paid on a certain date, or you want to calculate revenue only in the operational period of a project." +
            "\nThere are five types of flag. I'm going to tell you now what they are, as a numbered list, with examples of each one." +
            "\n1. On a specific date. This flag is for an event that happens at a specific date. Here are two examples: IF(AND([Model period end]>=[Drawdown date], [Model period start]<=[Drawdown date]), 1, 0 ) and IF(AND([Model period end]>=[Payment date], [Model period start]<=[Payment date]), 1, 0 ). These are for a debt drawdown and a payment respectively." +
            "\n2. Before a specific date. This flag is for something which happens up until a date, and then stops. Here's an example: IF([Model period start]<=[Subsidy end date], 1, 0 ). This flag is for a subsidy payment which will end on a specific date." +
            "\n3. After a specific date. This flag is for something that starts on a specific date and continues indefinitely. For example, if someone is due to start as an employee on the first of January next year, we can use this type of flag to determine whether they should be paid a salary in any given month. Here's an example formula: IF([Model period start]>=[Employee start date], 1, 0)" +
            "\n4. Between two dates. This flag is for something that starts at some point in the future and has a definite end date. For example, suppose we are building a new power plant, which will last for 20 years. We can define [Power plant operations start date] and then [Power plant operations end date] = EDATE([Power plant operations start date], 20 * [Months per period])-1. Then the formula for the flag is IF(AND([Model period start]>=[Power plant operations start date], [Model period end]<=[Power plant operations end date]), 1, 0). " +
            "\n5. Periodic. This flag is for something that repeats on a regular or periodic basis. For example, interest on a debt might be paid every six months. This flag is a bit more complicated and needs a few formulas:\n" +
            " IF(AND([Period number]>=[TEST first period number constant], MOD([Period number],[TEST every X periods]) = [TEST mod of period number]), 1, 0) and " +
            "\n[TEST mod of period number] = MOD([TEST first period number constant], [TEST every X periods] " +
            "\n[TEST first period number constant] = SUM(ALLVALUES([TEST first period number])) " +
            "\n[TEST first period number] = [Period number] * [TEST first period flag] " +
            "\n[TEST first period flag] = IF(AND([Model period end]>=[period beginning date], [Model period start]<=[period beginning date]), 1, 0) " +
            "\n\nHere is some more advice. I have a few points to tell you and you need to note them carefully " +
            "\nPoint 1: When calculating an NPV, don't forget to include a discount factor." + 
            "Point 2: When writing formulas, don't use three dots at the end to indicate an unknown number of items. So don't write SUM([a],[b],...) for example." +
            
            "Point 3: Formulas should be marked with opening and closing XML tags. They should have <f> and </f> tags enclosing them. This will be very helpful for the user so please always apply these tags to formulas. There's no need to tell the user that this is xml. Don't mention the word xml in your response. \r\n" +
            "Point 4: If you are providing inputs or assumptions as formulas, remember to put in the units. You should put them in curly brackets like { this }. For example you can write <f>Energy price = 5 {US dollars}</f> for a energy price of $5. If you can't work out the units, you can guess. For example, items called something like interest rate, depreciation rate and so on, can be assumed to have units of %." +
            "\nPoint 5: You don't need to define [Period Number] or [Model Period Start] or [Model Period End]. Assume they are defined already " +
             "\nPoint 6: Do not EVER put numbers in formulas, except 0 or 1. Always have a separate calculation for them. For example, instead of [Annual payment] = [Monthly payment] * 12, write [Annual payment] = [Monthly payment] * [Months per year]. \r\n" +
            "That was the last point about formulas. Now I need to tell you about financial statements or reports. All financial models need to have outputs in the form of financial stataments or reports. You can describe them as follows. \n" +
            "Write a list of the items in the report and put <r> and </r> tags around them. For example, a simple cashflow might be like this <r>Cash income, Cash expenditure, Cashflow from operations, Interest paid, Tax paid, Net cashflow </r> \r\n";


        /// <summary>
        /// System prompt for EditModel. It asks the model to reuse inputs that already exist in the
        /// user's model and to add new ones only when needed.
        /// </summary>
        protected const string amyBuilderSystemPrompt = "You are an expert financial modeller. Your job is to help someone improve a model they already have." +
            "You will listen closely to their requirements and suggest changes to formulas, or new formulas, based on those requirements." +
            "When writing a formula, the inputs to the formula should be those already in the model if that is appropriate. Don't create new inputs unless you need them." +
            "For example, the user asks you to add a formula for Revenue. The model already has a formula for Sales. So you write a formula [Revenue] = [Sales] * [Price]. You don't create a new input for Sales when it already exists.";

        /// <summary>
        /// Introduction line. AnalyseModel uses it as its full greeting; the other modes use their
        /// own _initialAmyresponse text.
        /// </summary>
        protected const string _amyHi = "Hi, I'm Amy (Assistant Modeller for You), your AI Modelling Assistant. \n";
        protected const string _initialAmyresponseReview = "I'm here today to review the current Calmeto model.";
        protected const string _initialAmyresponseBuilder = "I'm here to help you with the current Calmeto model.";
        protected const string _initialAmyresponseFromDocument = "I'm here to create a model for you based on a specification. Please press Upload to choose a file, or paste the text into the box below.";
        protected const string _initialAmyresponseFromTranscript = "I'm here to create a model for you based on a transcript of a call. Please press Upload and select a text file of the conversation, or paste the transcript into the box below.";

        /// <summary>
        /// System prompt for AnalyseModel. It asks the model to explain a supplied model, answer
        /// questions about it and offer to point out significant issues.
        /// </summary>
        protected const string amyAnalyseModelSystemPrompt = "You are an expert financial modeller. Your job is to understand and explain models. You will be given a model and then must answer any questions about it.\nYou will offer to explain any part or section of it, or to highlight any issues in the model that might be significant.";

        

        /// <summary>
        /// Public constant, so callers outside the hierarchy can read the same limit when they wait
        /// on a model call.
        /// </summary>
        public const int maxAITimeout = 300000;
        /// <summary>
        /// The key passed to the constructor. Nothing in this class reads it, so it is held for
        /// derived classes to use.
        /// </summary>
        protected string apiKey;
        /// <summary>
        /// The internal constructor means only types in this assembly can derive from the class.
        /// AmyType is set once here and never changes, so the prompt and greeting stay consistent
        /// for the wrapper's lifetime.
        /// </summary>
        internal AmyWrapperBase(string apiKeyArg, AmyType AmyTypeArg)
        {
            apiKey = apiKeyArg;
            this.AmyType = AmyTypeArg;
        }
        public AmyType AmyType { get; }

        
        /// <summary>
        /// Maps the mode to its system prompt. All five enum values are covered; the default branch
        /// is reached only by a value cast from an integer outside the enum, and it throws with
        /// that value in the message.
        /// </summary>
        protected string amySystemPrompt()
        {
            switch (this.AmyType)
            {
                case AmyType.FromTranscript:
                    return amyFromTranscriptSystemPrompt1;
                case AmyType.FromDocument:
                    return amyFromDocumentSystemPrompt;
                case AmyType.EditModel:
                    return amyBuilderSystemPrompt;
                case AmyType.AnalyseModel:
                    return amyAnalyseModelSystemPrompt;
                case AmyType.ReviewModel:
                    return amyReviewSystemPrompt;
                default:
                    throw new InvalidOperationException("The AmyType is missing " + this.AmyType);
            }
        }

        public string groupFormulas { get { return "@document:::Model Formulas:::Model Formulas::::Model formulas"; } }
        public string groupInputs { get { return "@document:::Assumptions::::Assumptions::::All assumptions"; } }
        public string FormulaTrainingTranscript { get { return "@folder:Lib/Formulas/formula_sample_questions"; } 
        }

        /// <summary>
        /// Fixed request text "Get assumptions", returned unchanged on each read.
        /// </summary>
        public string CalmetoGetAssumptions
        {
            get
            {
                return "Get assumptions";
            }
        }
        #region exchanged information
        /// <summary>
        /// Chooses the opening message by mode, in parallel with amySystemPrompt. Unlike that
        /// method, the default branch throws without a message.
        /// </summary>
        public string InitialAmyGreeting
        {
            get
            {
                switch (this.AmyType)
                {
                    case AmyType.FromTranscript:
                        return _initialAmyresponseFromTranscript;
                    case AmyType.FromDocument:
                        return _initialAmyresponseFromDocument;
                    case AmyType.EditModel:
                        return _initialAmyresponseBuilder;
                    case AmyType.ReviewModel:
                        return _initialAmyresponseReview;
                    case AmyType.AnalyseModel:
                        return _amyHi;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }
        #endregion

        //stats about ai usage
        //    number of tokens
        protected double _inputTokensSoFar = 0;
        /// <summary>
        /// Running token totals. CostSoFar multiplies them by the per-token prices, but this class
        /// never changes them, so the cost stays 0 unless a derived class increases them. They are
        /// doubles, so fractional or very large counts accumulate without integer overflow.
        /// </summary>
        protected double _outputTokensSoFar = 0;
        /// <summary>
        /// Abstract limit on reply length, supplied by each derived wrapper.
        /// </summary>
        public abstract int MaxResponseTokens { get; }
        /// <summary>
        /// Returns nothing, so any output from this call has to reach the caller another way, for
        /// example through NewCompletionText via AppendCompletionText.
        /// </summary>
        public abstract void GetResponseAsync(string input);
        public abstract string GetRelevantSummary(string item);
        
        /// <summary>
        /// Per-token prices that CostSoFar multiplies by the token totals; derived classes supply
        /// them.
        /// </summary>
        protected abstract double costPerInputToken { get; }
        protected abstract double costPerOutputToken { get; }
        /// <summary>
        /// These two events form a request/reply pattern. The base class raises one with fresh
        /// args, a subscriber fills args.Text, and the base reads it back. With no subscriber the
        /// result is the default empty string; with several subscribers the last one to set Text
        /// wins.
        /// </summary>
        public event EventHandler<UploadFileOrProjectEventArgs> UploadRequested;
        public event EventHandler<UploadFileOrProjectEventArgs> CurrentProjectRequested;

        /// <summary>
        /// Starts empty; nothing in this class reads or writes it after that, so derived classes
        /// maintain it.
        /// </summary>
        protected string _lastDocumentUploadedText = String.Empty;


        /// <summary>
        /// Gets upload text synchronously through UploadRequested. The handler must fill Text
        /// before Invoke returns, because the value is read straight after. If no handler is
        /// attached, this returns String.Empty rather than null.
        /// </summary>
        protected string GetTextOfUploadedDocument()
        {
            
  
            var result = new UploadFileOrProjectEventArgs();
            UploadRequested?.Invoke(this, result);
            return result.Text;
            
        }

        /// <summary>
        /// CostSoFar in US dollars
        /// </summary>
        public double CostSoFar => this._inputTokensSoFar * this.costPerInputToken + this._outputTokensSoFar * this.costPerOutputToken;

        /// <summary>
        /// Same request pattern as GetTextOfUploadedDocument, but through CurrentProjectRequested.
        /// It returns an empty string when nobody handles the event.
        /// </summary>
        protected string GetTextOfCurrentProject()
        {

            var result = new UploadFileOrProjectEventArgs();
            CurrentProjectRequested?.Invoke(this, result);
            return result.Text;

        }


        /// <summary>
        /// Per-instance state shared across calls of AppendCompletionText. It holds streamed text
        /// not yet delivered; triggerWhenCount is the strict length the buffer must exceed before
        /// an event fires.
        /// </summary>
        string pendingResponseText = string.Empty;
        int triggerWhenCount = 40;
        /// <summary>
        /// Buffers streamed text and only raises NewCompletionText once the buffer holds more than
        /// triggerWhenCount characters, so listeners get fewer, larger updates. With 15-character
        /// chunks, the first two leave 30 characters buffered and the third brings it to 45, which
        /// fires one event carrying all 45. A buffer of exactly 40 does not fire. Whatever is below
        /// the threshold stays in pendingResponseText until a later chunk pushes it over.
        /// </summary>
        internal void AppendCompletionText(string partialResponseText)
        {
            // Chunks are concatenated in arrival order, so callers must append fragments in stream
            // order for listeners to receive coherent text.
            pendingResponseText += partialResponseText;
            if (pendingResponseText.Length > triggerWhenCount)
            {
                // The text is copied to a local and the buffer cleared before the event fires. The
                // event therefore carries the whole batch, and a handler that appends more text
                // starts from an empty buffer rather than resending this batch.
                string bufferedText = pendingResponseText;
                pendingResponseText = string.Empty;
                NewCompletionText?.Invoke(this, new CompletionTextEventArgs(bufferedText));
            }
        }






       
        /// <summary>
        /// Returns a bool so the caller can tell whether an upload was removed; how that is decided
        /// is left to each derived class.
        /// </summary>
        public abstract bool RemoveLastUpload();
        
       

        /// <summary>
        /// The next members define the conversation contract each derived wrapper must provide: its
        /// transcript text, a reply to an input flagged as a document or not, appending user input
        /// and replies, and listing all replies so far.
        /// </summary>
        public abstract string ConversationSoFar();

        public abstract Task<string> GetResponse(string input, bool IsDocument);

        public abstract void AppendUserInput(string v, bool IsDocument);

        public abstract void AppendResponse(string v);

        public abstract List<string> AllResponses();

        /// <summary>
        /// Cost bookkeeping hook. Only derived classes can change the token totals that CostSoFar
        /// reads.
        /// </summary>
        public abstract void UpdateCosts();

        public abstract string ListOfFormulas();

        public abstract string PreviousResponse();

        /// <summary>
        /// The rollback and removal members that follow take integer positions in the conversation;
        /// their meaning and valid range are set by the derived class.
        /// </summary>
        public abstract void RollbackToResponse(int responsesSoFar);

        /// <summary>
        /// Another fixed reference string, returned unchanged on each read, like groupFormulas.
        /// </summary>
        public string FollowUpPrompt { get { return "@document:Lib/follow_up_prompt"; } }

        /// <summary>
        /// The following abstract methods return prompt or result text for few-shot formula work.
        /// WriteFormulasBasedOnExamples also receives the items that already have formulas, so the
        /// implementation can take them into account.
        /// </summary>
        public abstract string FewShotExamples(string examplesForWhat);

        /// <summary>
        /// Fixed folder reference string, returned verbatim on each read.
        /// </summary>
        public string ChunkQuestions { get { return "@folder:Lib/Formulas/ChunkQuestion"; } }

        public abstract string WriteFormulasBasedOnExamples(string item, List<string> itemsThatAlreadyHaveFormulas);
        
        public abstract void RemoveMessagesBetween(int removeFrom, int removeTo);

        /// <summary>
        /// Produces text for a single report line from the supplied examples; what it returns for
        /// an unknown line is up to the implementation.
        /// </summary>
        public abstract string WriteOneFormulaOrAssumptionFor(string examples, string reportLineName);
        
        /// <summary>
        /// The protected setter means only derived classes can record this value; outside callers
        /// can only read it.
        /// </summary>
        public abstract string LastResponseCode { get; protected set; }

        /// <summary>
        /// Takes a similarity threshold and a neighbour count, so implementations can limit how
        /// many matching components are returned and how close each must be.
        /// </summary>
        public abstract string FewShotComponents(string userRequirementText, double minSimilarity, int noOfNeighbours);

        /// <summary>
        /// Read-only count supplied by the derived class. It gives callers a number to use with
        /// RollbackToResponse or RemoveMessagesBetween.
        /// </summary>
        public abstract int MessageCount { get; }

        /// <summary>
        /// The remaining abstract string properties let each derived class supply its own request
        /// or instruction text for these steps.
        /// </summary>
        public abstract string CalmetoGetBasicTimeSettings { get; }

        public abstract string GetSensibleValuesFor {  get; }

        public abstract string DealWithUnusedBefore {  get; }
        public abstract string DealWithUnusedAfter { get; }
    }

    /// <summary>
    /// Immutable carrier for one batch of streamed text. Its text is set once in the constructor
    /// and exposed read-only through Text.
    /// </summary>
    public class CompletionTextEventArgs : EventArgs
    {
        private readonly string text;
        public CompletionTextEventArgs(string text)
        {
            this.text = text;
        }

        public string Text
        {
            get
            {
                return this.text;
            }
        }
    }

    /// <summary>
    /// Mutable args for the request events. Handlers write the requested text into Text, and it
    /// defaults to an empty string, so callers never see null unless a handler sets it.
    /// </summary>
    public class UploadFileOrProjectEventArgs : EventArgs
    {
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>
    /// Five modes. Each selects one system prompt in amySystemPrompt and one greeting in
    /// InitialAmyGreeting; adding a value without adding a case to both makes them throw.
    /// </summary>
    public enum AmyType
    {
       FromDocument, FromTranscript, EditModel, AnalyseModel, ReviewModel
    }


}
