using System.Windows.Threading;
using ModelMaker;
using ModelMakerEngine;
using NUnit.Framework;

namespace Amy.Tests
{
    [TestFixture]
    public class TextConverterTests
    {
        /// <summary>Formulas under a section marker, one with its name in brackets and one as the model lists them.</summary>
        [Test]
        public void FormulasUnderASectionMarkerGoIntoTheModel()
        {
            var project = new Project("test model");
            project.TopLevelNodes.Add(new GroupNode { Name = "Costs" });

            TextConverter.AddFormulasToModel("/*Costs*/\n[Price]=5\nVolume=10\n", new MainScreen(), project, new Dispatcher(), f => true, true);

            Assert.That(project.FindEqnNodeByName("Price").EquationOBXInternal, Is.EqualTo("5"));
            Assert.That(project.FindEqnNodeByName("Volume").EquationOBXInternal, Is.EqualTo("10"));
            Assert.That(project.FindEqnNodeByName("Volume").Group, Is.SameAs(project.TopLevelNodes[1]));
        }
    }
}
