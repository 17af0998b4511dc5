/*
 * Defines the function-call payload that GetResponse reads from a chat reply: FunctionCall holds
 * the name and the raw arguments from the JSON, NameEnum maps the name to FunctionCallName, and
 * ParseArguments turns the arguments into a string dictionary.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;
using Newtonsoft.Json;

#pragma warning disable
internal enum FunctionCallName
{
	NoCall = 0,
	RetrieveComponents = 1,
	OpenMATFormulation = 2
}

internal sealed class FunctionCall
{
	[JsonProperty("name")]
	public string Name { get; set; }

	public FunctionCallName NameEnum
	{
		get
		{
			var name = Name;
			if (name == StringResolver.GetString(-120909298))
				return FunctionCallName.OpenMATFormulation;
			if (name == StringResolver.GetString(-120909207))
				return FunctionCallName.RetrieveComponents;
			return FunctionCallName.NoCall;
		}
	}

	[JsonProperty("arguments")]
	public object Arguments { get; set; }

	public Dictionary<string, string> ParseArguments()
	{
		try
		{
			// Any failure, including null Arguments, returns null, first breaking into an attached
			// debugger.
			return JsonConvert.DeserializeObject<Dictionary<string, string>>(Arguments.ToString());
		}
		catch (Exception)
		{
			if (Debugger.IsAttached)
				Debugger.Break();
			return null;
		}
	}
}
