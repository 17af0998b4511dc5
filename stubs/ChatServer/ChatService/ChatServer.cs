// Stand-in for the remote chat service's chat completions (POST /v1/chat/completions) on
// 127.0.0.1. Each reply is worked out from its request: a line counting the messages and words
// received, then the last user message given back. Usage counts those words as tokens.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ChatService
{
    public sealed class ChatServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private int replies;

        public ChatServer(int port)
        {
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public int Port { get; }

        /// <summary>The value for the setting OPENAI_API_URL_FORMAT that points the client here.</summary>
        public string UrlFormat => "http://127.0.0.1:" + Port + "/{0}/{1}";

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
            }
            catch (Exception) when (!listener.IsListening)
            {
                return;
            }
            listener.BeginGetContext(OnRequest, null);
            using (var response = context.Response)
            {
                // No Authorization header or key is checked here, unlike the OpenAI chat
                // completions service, which answers a request without a valid key with status
                // 401.
                if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/v1/chat/completions")
                {
                    response.StatusCode = 404;
                    return;
                }
                JObject request;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    request = JObject.Parse(reader.ReadToEnd());
                // The request's "stream" flag is ignored, so the reply is one JSON object; the
                // OpenAI service instead sends server-sent event chunks when stream is true.
                var body = Encoding.UTF8.GetBytes(Reply(request).ToString());
                response.ContentType = "application/json";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
        }

        private JObject Reply(JObject request)
        {
            var messages = ((JArray)request["messages"]).Select(m => new { Role = (string)m["role"], Text = TextOf(m["content"]) }).ToList();
            int promptWords = messages.Sum(m => Words(m.Text));
            var content = "(" + messages.Count + " messages, " + promptWords + " words)\n" + messages.LastOrDefault(m => m.Role == "user")?.Text;
            return new JObject
            {
                ["id"] = "chatcmpl-" + Interlocked.Increment(ref replies),
                ["object"] = "chat.completion",
                ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["model"] = request["model"],
                ["choices"] = new JArray(new JObject
                {
                    ["index"] = 0,
                    ["message"] = new JObject { ["role"] = "assistant", ["content"] = content },
                    ["finish_reason"] = "stop",
                }),
                ["usage"] = new JObject
                {
                    ["prompt_tokens"] = promptWords,
                    ["completion_tokens"] = Words(content),
                    ["total_tokens"] = promptWords + Words(content),
                },
            };
        }

        /// <summary>A message's content is a text, or a list of parts of which the text parts count.</summary>
        private static string TextOf(JToken content)
        {
            return content is JArray parts ? string.Concat(parts.Select(p => (string)p["text"])) : (string)content;
        }

        private static int Words(string text)
        {
            return (text ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
