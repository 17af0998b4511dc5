/*
 * Wraps one chat conversation from the OpenAI_API client behind AmyWrapperBase; the constructor
 * opens it with a system prompt, and most members append messages, read messages back, or send the
 * conversation and wait for a reply. GetResponse appends user input, awaits a completion and, when
 * the model asks for a function call, can route into FewShotComponentsResponse, which builds a
 * prompt of the nearest stored models through FewShotComponents and calls GetResponse again on the
 * same conversation. Synchronous callers wait through CompletedInTime, which caps each wait at
 * maxAITimeout and turns timeouts and failures into fallback strings. AppendUserInput records
 * document uploads so RemoveLastUpload can find them later. projectFactory is static, so each new
 * instance replaces it for every instance.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using ModelMakerEngine;
using Anthropic.SDK;
using System.Collections.Generic;
using System.Text;
using System.Net;

using System.Security.Cryptography.X509Certificates;
using ComponentSuggester;
using Amy;
using OpenAI_API.Chat;
using Newtonsoft.Json;
using OpenAI_API;

#pragma warning disable
internal sealed class OpenAiChatWrapper : AmyWrapperBase
{
	/// <summary>
	/// Created in the constructor before the conversation, which depends on it; ListOfFormulas also
	/// uses it to open a separate conversation.
	/// </summary>
	private OpenAI_API.OpenAIAPI api = null;
	private Conversation conversation = null;
	/// <summary>
	/// Shared across all instances, so the factory passed to the most recently constructed wrapper
	/// is the one FewShotComponents uses.
	/// </summary>
	protected static Func<string, IProject> projectFactory;


	/// <summary>
	/// The field initializer runs before the constructor body, so the main conversation is always
	/// created with temperature 0.0.
	/// </summary>
	protected double temperature = 0.0;

	// https://openai.com/pricing
	protected override double costPerInputToken => 0.00001;
	protected override double costPerOutputToken => 0.00001;

	/// <summary>
	/// Order matters: the client must exist before the conversation is created, and the system
	/// prompt is appended first so that it leads the message list; the token counters then start
	/// from zero.
	/// </summary>
	internal OpenAiChatWrapper(string key, AmyType type, Func<string,IProject> getNamedProject) : base(key, type) 
	{
		api = OpenAIApi(key);
		conversation = api.Chat.CreateConversation(new ChatRequest { Model = "gpt-4o-2024-08-06", Temperature = this.temperature, MaxTokens = MaxResponseTokens});
		projectFactory = getNamedProject;
		conversation.AppendSystemMessage(amySystemPrompt());
		_inputTokensSoFar = 0.0;
		_outputTokensSoFar = 0.0;
	}

	public override string ConversationSoFar()
	{
		// Renders every message, the system prompt included, as role and text joined by a colon,
		// one message per line.
		return string.Join(Environment.NewLine, conversation.Messages.Select(m => m.Role + ": " + m.TextContent));
	}

	private static OpenAI_API.OpenAIAPI OpenAIApi(string key)
	{
		// This sets the protocol for every ServicePointManager connection in the process, not only
		// for this client.
		ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
		var api = new OpenAI_API.OpenAIAPI(new OpenAI_API.APIAuthentication(key));
		// The setting OPENAI_API_URL_FORMAT, e.g. http://127.0.0.1:8765/{0}/{1}, points the client at
		// another chat service; without it the library's own address stays.
		api.ApiUrlFormat = Environment.GetEnvironmentVariable("OPENAI_API_URL_FORMAT") ?? api.ApiUrlFormat;
		return api;
	}

	public override void AppendUserInput(string textOrJson, bool asDocument)
	{
		var userMessage = new OpenAI_API.Chat.ChatMessage(ChatMessageRole.User, textOrJson);
		conversation.AppendMessage(userMessage);

		// Only document uploads are remembered, and each one overwrites the previous one, so
		// RemoveLastUpload can undo only the most recent upload.
		if (asDocument)
			_lastDocumentUploadedText = textOrJson;
	}

	public override void AppendResponse(string responseJson)
	{
		// Adds an assistant-role message without calling the service, so later requests see it as
		// something the model already said.
		conversation.AppendExampleChatbotOutput(responseJson);
	}


	public override System.Collections.Generic.List<string> AllResponses()
	{
		// Lists assistant messages in conversation order, including the ones injected through
		// AppendResponse.
		var allResponses = conversation.Messages.Where(e => e.Role == ChatMessageRole.Assistant).Select(e => e.Content);
		return allResponses.ToList();
	}

	// Processes the function name and retrieves the relevant components
	public override async Task<string> GetResponse(string userPrompt, bool asDocument)
	{
		AppendUserInput(userPrompt, asDocument);
		await conversation.GetResponseFromChatbotAsync();
		// Only the first choice is examined.
		var response = conversation.MostRecentApiResult.Choices[0];
		// A normal completion returns the choice's text form.
		if (response.FinishReason == "stop")
		{
			return response.ToString();
		}
		if (response.FinishReason == "function_call")
		{
			// The function call is re-read from its JSON into the local FunctionCall type so that
			// NameEnum can classify its name.
			var responseFunctionCall = JsonConvert.DeserializeObject<FunctionCall>(response.Message.FunctionCall.ToString());
			switch (responseFunctionCall.NameEnum)
			{
				case FunctionCallName.RetrieveComponents:
					throw new NotImplementedException("GetResponse is not implemented");
				// Starts a nested request: FewShotComponentsResponse appends more messages to this
				// same conversation and calls GetResponse again.
				case FunctionCallName.OpenMATFormulation:
					return FewShotComponentsResponse(responseFunctionCall);
				// An unrecognised function name maps to NoCall and yields an empty string.
				default:
					return String.Empty;
			}
		}
		// Any other finish reason, such as "length" when MaxResponseTokens is reached, is thrown
		// with the reason as the message.
		throw new AmyException(response.FinishReason);
	}

	// Wait blocks the calling thread for up to maxAITimeout; if it times out, the request keeps
	// running and may still append its reply to the conversation later. A failed request counts
	// as not completed.
	private static bool CompletedInTime(Task task)
	{
		// A faulted task throws AggregateException from Wait; swallowing it lets the status check
		// report the failure as false instead.
		try { task.Wait(maxAITimeout); } catch (AggregateException) { }
		return task.Status == TaskStatus.RanToCompletion;
	}

	// Processes the function name and retrieves the relevant components
	private string FewShotComponentsResponse(string problemDescription, double temperature = 0.0, int maxExamples = 3)
	{
		// This injected assistant message stays in the conversation after the request.
		conversation.AppendExampleChatbotOutput(StringResolver.GetString(-120901982));
		// The few-shot prompt goes through GetResponse as ordinary input, not as a document, so it
		// is not recorded for RemoveLastUpload.
		var response = GetResponse(FewShotComponents(problemDescription, temperature, maxExamples), false);
		if(CompletedInTime(response))
		{
			return response.Result;
		}
		// A timeout or failed request returns this fixed text rather than throwing.
		return "Failed to returns any results.";
	}

	private string FewShotComponentsResponse(FunctionCall functionCall, double temperature = 0.0, int maxExamples = 3)
	{
		// ParseArguments returns null for malformed JSON, so both malformed arguments and a
		// missing key end in the error string.
		var namedArguments = functionCall.ParseArguments();
		if(namedArguments != null && namedArguments.ContainsKey("problemDescription"))
		{
			return FewShotComponentsResponse(namedArguments["problemDescription"], temperature, maxExamples);
		}
		// There *are* no named arguments; just return an error message as a string
		return "Named arguments not found";
	}

	public override string FewShotComponents(string desc, double temperature=0.0,int maxExamples=3)
	{
		// Unscanned embeddings or an empty result both fall through to the fallback text.
		if (ComponentEmbeddingManager.ComponentsScanned) {
			var names = ComponentEmbeddingManager.FindNearestComponents(desc, temperature, maxExamples);

			if (names.Any())
			{
				var output = new StringBuilder();
				// The header states maxExamples, not names.Count, so with 3 requested and 2 found
				// it still says 3.
				output.AppendLine("The " + maxExamples + " closest existing models are:");

				for (int i = 0; i < names.Count; i++)
				{
					// Names the factory cannot resolve are skipped, but numbering keeps i + 1, so
					// with the second name unresolved the output reads Example 1 then Example 3.
					var proj = projectFactory(names[i]);
					if (proj != null)
					{
						output.Append("Example " + (i + 1) + ".");
						output.AppendLine(proj.Description + "\n");
						output.AppendLine("Here is the equational form for this model:");
						output.AppendLine(ToOpenboxSyntax(proj.EquationNodes()));
					}
				}
				output.AppendLine(StringResolver.GetString(-120901766));
				return output.ToString();
			}
		}
		return "No Openbox fragments are available";
	}

	static string ToOpenboxSyntax(IEnumerable<IEquationNode> nodes)
	{
		StringBuilder sb = new StringBuilder();
		foreach (var node in nodes)
		{
			// Input and placeholder nodes are left out; each remaining node becomes one line of
			// name, equals sign and equation text.
			if (node.IsInput)
				continue;

			if (!node.IsPlaceholder)
			{
				sb.AppendLine("" + node.Name + " = " + node.EquationOBXInternal);
			}
		}
		return sb.ToString();
	}

	public override void GetResponseAsync(string userPrompt)
	{
		conversation.AppendUserInput(userPrompt);

		// Each streamed fragment is passed to AppendCompletionText, and the caller blocks until
		// the stream ends, with no timeout, unlike CompletedInTime.
		conversation.StreamResponseFromChatbotAsync(s => AppendCompletionText(s)).Wait();
	}

	// Gathers together all OpenBox responses in one place for maximum context
	public override string ListOfFormulas()
	{
		var responseOutput = new StringBuilder();
		// Every assistant response is joined line by line into one block of context.
		var responses = AllResponses();

		for (var i = 0; i < responses.Count; i++)
		{
			responseOutput.AppendLine(responses[i].ToString());
		}

		// A separate conversation leaves the main one untouched; it runs at temperature 0.1 with
		// the same token limit.
		var listConversation = api.Chat.CreateConversation(new ChatRequest { Model = "gpt-4o-2024-08-06", Temperature = 0.1, MaxTokens = MaxResponseTokens});
		listConversation.AppendSystemMessage(StringResolver.GetString(-120902624));
		listConversation.AppendUserInput("\nWrite an Openbox model that uses these subprocesses, and which matches this original description by user: " + responseOutput.ToString());

		var task = listConversation.GetResponseFromChatbotAsync();
		return CompletedInTime(task) ? task.Result.ToString() : "List of Formulas failed to complete.";
	}
	public override void UpdateCosts()
	{
		// Only the most recent result's usage is added, so calling this twice without a new
		// request counts the same usage twice.
		var usage = conversation.MostRecentApiResult.Usage;

		// Record the updated input costs
		_inputTokensSoFar += usage.PromptTokens;


		// Record the updated output costs
		_outputTokensSoFar += usage.CompletionTokens;
	}

	public override string PreviousResponse()
	{
		var previousChatResponse = conversation.Messages.Where(e => e.Role == ChatMessageRole.Assistant);

		// Returns the text of the last assistant message, or an empty string when there is none.
		return previousChatResponse.Any() ? previousChatResponse.Last().TextContent : string.Empty;
	}

	public override string LastResponseCode
	{
		// Reports the id of the most recent API result; the setter always throws.
		get { return conversation.MostRecentApiResult.Id; }
		protected set { throw new InvalidOperationException(); }
	}
	/// <summary>
	/// Also passed as MaxTokens when both this wrapper's conversations are created.
	/// </summary>
	public override int MaxResponseTokens => 4000;


	// Removes conversation to List of Models from OpenAI if it exists.
	// Important to avoid models getting confused when dealing with multiple examples.
	public override bool RemoveLastUpload() {
		// The scan runs backwards so the most recent user message matching the recorded upload is
		// the one removed.
		for (int i = conversation.Messages.Count - 1; i >= 0; i--)
		{
			if (conversation.Messages[i].Role == ChatMessageRole.User)
			{
				if (conversation.Messages[i].TextContent == _lastDocumentUploadedText)
				{
					conversation.Messages.RemoveAt(i);
					// The message after the upload, when it is the assistant reply to it, is removed
					// as well; the bounds check covers an upload that is the last message.
					if (i < conversation.Messages.Count && conversation.Messages[i].Role == ChatMessageRole.Assistant)
						conversation.Messages.RemoveAt(i);
					// Clearing the record keeps a later call from matching the same upload again.
					_lastDocumentUploadedText = string.Empty;
					return true;
				}
			}
		}
		// False when no user message matches the recorded upload text.
		return false;
	}

	public override void RollbackToResponse(int responsesRequired)
	{
		// The count is passed through as given.
		conversation.RollBackToLineNumber(responsesRequired);
	}

	public override string WriteFormulasBasedOnExamples(string description, List<string> examples)
	{
		// A null conversation or an empty description returns an empty string without sending any
		// request.
		if (conversation != null && !String.IsNullOrEmpty(description))
		{
			// Taken before the summary request, so rolling back to this count targets every
			// message this method adds, the summary exchange included.
			var questionIndex = conversation.Messages.Count;

			// The summary request runs on the main conversation before the question is appended.
			var relevantQuery = GetRelevantSummary(description);
			conversation.AppendUserInput(
				"Original Problem: \n" + description + "\nWhat are the explicit formulas underlying the solution to the Original Problem, in OpenBox syntax?\n" +
				"The Original Problem can be found in the one-line OpenBox source-level description: "+ description + ".\n" +
				"Please try to re-use equational fragments or subprocesses from the model-fragments given below, to the greatest extent possible, including the zero-equation subprocesses.  Do not restate the example, just the formulas that match the problem's description and obbey the OpenBox syntax rules.\n" +
				"Remember to use the approach previously described in this chat for the explicit formulas that underlie the Original Problem, to ensure you output OpenBox specification language for the problem.\n" +
				"Ensure that your output does not contain any of the examples given to you above, but is instead an approprioate model for the original query.\n" +
				string.Join("\n", examples));

			// The few-shot request is built from the summary, not from the raw description.
			var result = FewShotExamples(relevantQuery);

			conversation.RollBackToLineNumber(questionIndex);
			return result;
		}
		return string.Empty;
	}

	public override string FewShotExamples(string problemDescription)
	{
		// Uses the default temperature of 0.0 and at most 3 examples.
		return FewShotComponentsResponse(problemDescription);
	}


	public override string GetRelevantSummary(String desc)
	{
		var relevantInfoPrompt = "We are transforming a maths word problem, shown below, into a list of Openbox formulas, as described below. It is important to include all external variables and to note all the contraints, so that your output can be used to generate a maths problem.  Please transform the word problem below into bullet points of the essential, formula-relevant information. Word problem:" + desc + StringResolver.GetString(-120905288);
		// The prompt and the reply stay in the main conversation; only callers such as
		// WriteFormulasBasedOnExamples roll them back.
		var response = GetResponse(relevantInfoPrompt, false);
		return CompletedInTime(response) ? response.Result : "no relevant summary provided";
	}


	public override int MessageCount => conversation.Messages.Count;


	public override void RemoveMessagesBetween(int firstMessage, int secondMessage)
	{
		conversation.RemoveMessagesBetween(firstMessage, secondMessage);
	}

	public override string WriteOneFormulaOrAssumptionFor(string componentName, string original)
	{
		// The question and its reply stay in the conversation.
		var response = GetResponse("How does this previous output apply to the original problem: \"" + original + "\". Please output one formula in Openbox syntax as the output, either to set an equals to a value \"<=smth>\" or to set an equals to a formula \"<smthElse> = 2*sin(X)+L\" (where X and L have been retrieved from the original problem, even if they were not used in your previous output), that can be combined with other formulas to make a component (not a result), and fit the syntax described above regarding \"Assumptions\", that must include \"Assume " + componentName + " exists\"" + original + StringResolver.GetString(-120903699), false);
		return CompletedInTime(response) ? response.Result : "Failed to produce single assumptions for: " + original;
	}


	/// <summary>
	/// These properties return fixed prompt text; DealWithUnusedAfter returns an empty string.
	/// </summary>
	public override string CalmetoGetBasicTimeSettings => "OpenBoxPrimitives Get-System-Time(); OpenBoxPrimitives Get-Start-Time(); OpenBoxPrimitives Get-End-Time(); OpenBoxPrimitives Get-Duration();";
	public override string GetSensibleValuesFor => "GetSensibleValuesFor(); allows you to make across OpenBox files (using the filename field) to see this method, which retrieves previous sensible values for unknown events\nif you have an unknown value for an input variable, which would have its equivalent parameter or quite possibly a different one in the components directory, to this functions). Then you can pass the necessary information;\nwith a key of the \"component atribute\" and a value of the \"description of the element in the \"before {...}\" line of the Openbox query component; (e.g. P-initial).\nGetSensibleValuesFor() is a mechanism put in place for when we don't know, and therefore can't description know what equations to create; and haven't seen enough. \nThis is an example of what it looks like at use: getSensibleSubgroup = GetSensibleValuesFor(\"Little hare Rate at which little hare's population increase\"); where each element of the array elements will have a key like, say \"P-initial\" but for a different system and with a different value, like \"6 hares\".";
	public override string DealWithUnusedBefore => "If unused before{} items are technically out of scope, but understood to the user, remove by happy accident\nelement. Otherwise, if an element in the before{} has no equations associated but may be relevant, well,\nincluded the element in the after{} that have multiple equations:\n1.  Add some extra after items, and then express these in terms of the unresolved before{} element. This is useful if the user may find partial information useful.\n2.  Add an after element with the name of the before{} item, and a disjuction element set that uses the element, but also each of the after{} items, so different interpretations are hence possible to solve the problem.";
	public override string DealWithUnusedAfter => "";

}
