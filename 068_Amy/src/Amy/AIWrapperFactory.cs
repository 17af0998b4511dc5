/*
 * Builds chat wrappers from an LLM choice and API key that SetAPIKey keeps in static fields. So
 * SetAPIKey must run before CreateWrapper, and later calls to it affect every wrapper created
 * afterwards.
 */
using Amy;
using ModelMakerEngine;
using System;

namespace Amy
{
    public static class AIWrapperFactory
    {
        private static LLMToUse selectedLLM;
        private static string apiKey;

        public static AmyWrapperBase CreateWrapper(AmyType type, Func<string, IProject> loadComponent)
        {
            // Before any SetAPIKey call, selectedLLM holds the enum's default value. Unless that
            // value is OpenAI, this throws.
            switch (selectedLLM)
            {
                case LLMToUse.OpenAI:
                    return new OpenAiChatWrapper(apiKey, type, loadComponent);
                case LLMToUse.Anthropic:
                    throw new NotImplementedException("Anthropic support is specifically turned off.");
                default:
                    throw new InvalidOperationException("No valid LLM has been selected: " + selectedLLM.ToString());
            }
        }

        public static void SetAPIKey(LLMToUse selectedLLM, string apiKey)
        {
            AIWrapperFactory.selectedLLM = selectedLLM;
            AIWrapperFactory.apiKey = apiKey; // Store the API key in a private variable
        }
    }
}
