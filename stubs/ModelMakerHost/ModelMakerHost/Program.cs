// Stand-in for the host program's part in opening the assistant: a project with a few groups and
// equation nodes, the chat service and its key, and the assistant's window on a thread of its own.
using System;
using System.Windows.Forms;
using System.Windows.Threading;
using Amy;
using ModelMaker;
using ModelMakerEngine;
using Parser;

namespace ModelMakerHost
{
    public static class Program
    {
        /// <summary>Opens the window of the type named by the first argument (FromDocument by default).</summary>
        [STAThread]
        public static void Main(string[] args)
        {
            var project = new Project("Sales of one product");
            var inputs = new GroupNode { Name = "Inputs", IsInputsGroup = true };
            var calculations = new GroupNode { Name = "Calculations" };
            var outputs = new GroupNode { Name = "Outputs" };
            foreach (var group in new[] { inputs, calculations, outputs })
                project.TopLevelNodes.Add(group);
            new EquationNode { Name = "Sales volume", EquationLocal = "1000", IsInput = true }.MoveToGroup(inputs);
            new EquationNode { Name = "Price", EquationLocal = "12.5", IsInput = true }.MoveToGroup(inputs);
            new EquationNode { Name = "Revenue", EquationLocal = "[Sales volume]*[Price]" }.MoveToGroup(calculations);
            new EquationNode { Name = "Cash", EquationLocal = "[Revenue]" }.MoveToGroup(outputs);

            AIWrapperFactory.SetAPIKey(LLMToUse.OpenAI, Environment.GetEnvironmentVariable("OPENAI_API_KEY"));
            var type = args.Length > 0 ? (AmyType)Enum.Parse(typeof(AmyType), args[0]) : AmyType.FromDocument;
            Application.Run(new AITest(new Dispatcher(), () => project, new MainScreen(),
                formula => ParserCached.ParserTreeFor(formula).Token.Type != TokenType.Error, type, name => null));
        }
    }
}
