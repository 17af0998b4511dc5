/*
 * Keeps a conversation as OpenAI-style chat messages and flattens it into a
 * "System:/Human:/Assistant:" transcript that is sent as a Claude completion prompt. GetResponse
 * adds a user turn and an empty assistant turn, then sends the whole transcript. The completion
 * text is appended to that empty assistant turn. If the request fails, both added turns are
 * removed so the history is as it was. Costs per token are zero, so UpdateCosts has nothing to
 * compute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Anthropic.SDK;
using Anthropic.SDK.Completions;
using ComponentSuggester;
using ModelMakerEngine;
using OpenAI_API.Chat;

namespace Amy
{
    internal abstract class AnthropicChatWrapper : AmyWrapperBase
    {
        private string _lastResponseCode;
        private List<OpenAI_API.Chat.ChatMessage> messages = new List<OpenAI_API.Chat.ChatMessage>();

        private AnthropicClient anthropic;
        private SamplingParameters parameters;

        internal AnthropicChatWrapper(string APIkey, AmyType type) : base(APIkey, type)
        {
            this.anthropic = new AnthropicClient(APIkey);
            // The system prompt is always the first message, so every transcript starts with a
            // "System:" line.
            this.messages.Add(new OpenAI_API.Chat.ChatMessage(OpenAI_API.Chat.ChatMessageRole.System, amySystemPrompt()));

            // One parameter object serves every request; only Prompt is reassigned per call. The
            // "Human: " stop sequence ends the completion if the model starts writing the next
            // user turn.
            parameters = new SamplingParameters()
            {
                MaxTokensToSample = 100_000,
                Temperature = 0.0m,
                StopSequences = new string[] { "Human: " },
                Stream = false,
                Model = "claude-2",
            };
        }

        protected override double costPerInputToken => 0.0;
        protected override double costPerOutputToken => 0.0;

        public override string LastResponseCode
        {
            get
            {
                return _lastResponseCode;
            }
            protected set
            {
                _lastResponseCode = value;
            }
        }

        public override int MaxResponseTokens => throw new NotImplementedException();

        public override int MessageCount => throw new NotImplementedException();

        public override void AppendResponse(string response)
        {
            this.messages.Add(new ChatMessage(ChatMessageRole.Assistant, response));
        }

        public override void AppendUserInput(string input, bool isDocUpload)
        {
            ChatMessage newmessage = new ChatMessage(ChatMessageRole.User, input);
            this.messages.Add(newmessage);
            if (isDocUpload)
            {
                // Upload text is also kept in the base class field, in addition to the history.
                _lastDocumentUploadedText = input;
            }
        }

        public override string ConversationSoFar()
        {
            return ConvertMessagesToString(this.messages);
        }

        public override async Task<string> GetResponse(string input, bool isDocUpload)
        {
            this.AppendUserInput(input, isDocUpload);
            // The empty assistant turn makes the transcript end with "Assistant: ", so the model
            // continues as the assistant. IncorporateResponse later fills in this turn.
            this.AppendResponse(string.Empty);
            parameters.Prompt = ConvertMessagesToString(this.messages);
            CompletionResponse response;
            try
            {
                response = await this.anthropic.Completions.GetClaudeCompletionAsync(parameters);
            }
            catch
            {
                // Drops exactly the two turns added above before rethrowing. The bare throw keeps
                // the original exception and stack trace.
                this.messages.RemoveRange(this.messages.Count - 2, 2);
                throw;
            }
            var result = response.Completion;
            // The stop reason reported by the API is exposed as the last response code.
            this.LastResponseCode = response.StopReason;
            IncorporateResponse(result);
            return result;
        }

        private void IncorporateResponse(string value)
        {
            // This relies on GetResponse having just appended an assistant turn. Any other role at
            // the end means the history is out of order, so it throws instead of attaching text to
            // the wrong speaker.
            ChatMessage lastmessage = this.messages.Last();
            if (lastmessage.Role == ChatMessageRole.Assistant)
            {
                lastmessage.Content += value;
            }
            else
            {
                throw new InvalidOperationException("int incorporateresponse, last message was" + lastmessage.Role.ToString());
            }
        }

        /// <summary>
        /// Role names are matched as lower case text ("system", "user" and "assistant"); any role
        /// that matches none of them throws.
        /// </summary>
        static private string ConvertMessagesToString(List<OpenAI_API.Chat.ChatMessage> messages)
        {
            StringBuilder result = new StringBuilder();
            // Each message becomes one line with its speaker prefix. For example, [system "S",
            // user "Hi", assistant ""] gives "System: S\nHuman: Hi\nAssistant: \n".
            for (int i = 0; i < messages.Count; i++)
            {
                switch (messages[i].Role.ToString())
                {
                    case "system":
                        result.Append("System: ");
                        result.AppendLine(messages[i].Content);
                        continue;
                    // User content is written with the human-turn prefix.
                    case "user":
                        result.Append("Human: ");
                        result.AppendLine(messages[i].Content);
                        continue;
                    case "assistant":
                        result.Append("Assistant: ");
                        result.AppendLine(messages[i].Content);
                        continue;
                    default:
                        throw new InvalidOperationException(
                            "int converting string to messages, last message was" + messages[i].Role.ToString());
                }
            }
            return result.ToString();
        }

        public override List<string> AllResponses()
        {
            // Assistant turns are listed in conversation order. Only the content is returned.
            return messages.Where(m => m.Role == ChatMessageRole.Assistant).Select(m => m.Content).ToList();
        }

        public override void UpdateCosts()
        {
        }

        public override string ListOfFormulas()
        {
            throw new NotImplementedException();
        }

        public override void GetResponseAsync(string input)
        {
            throw new NotImplementedException();
        }

        public override string PreviousResponse()
        {
            // Reads TextContent of the most recent assistant turn. With no assistant turns yet, it
            // returns an empty string.
            var assistant = messages.Where(m => m.Role == ChatMessageRole.Assistant);
            if (assistant.Any())
            {
                return assistant.Last().TextContent;
            }
            return string.Empty;
        }

        public override bool RemoveLastUpload()
        {
            throw new NotImplementedException();
        }

        public override void RollbackToResponse(int responsenumber)
        {
            throw new NotImplementedException();
        }
    }
}
