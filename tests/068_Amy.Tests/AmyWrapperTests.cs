/*
 * Checks that a from-document assistant keeps only the latest upload: each round removes the last
 * upload, then appends the document and a reply, so the first document must be gone.
 */
using NUnit.Framework;

namespace Amy.Tests
{
    [TestFixture]
    public class AmyWrapperTests
    {
        [Test]
        public void ANewUploadTakesThePlaceOfTheLastOneAndItsReply()
        {
            AIWrapperFactory.SetAPIKey(LLMToUse.OpenAI, "test-key");
            // The resolver returns null for every name.
            var assistant = AIWrapperFactory.CreateWrapper(AmyType.FromDocument, name => null);

            // As the window's Upload does: drop the last upload, add the document and the reply to it.
            foreach (var document in new[] { "first document", "second document" })
            {
                // On the first round there is no upload yet to remove.
                assistant.RemoveLastUpload();
                assistant.AppendUserInput(document, true);
                assistant.AppendResponse("read " + document);
            }

            Assert.That(assistant.ConversationSoFar(), Does.Not.Contain("first document"));
            // Turns appear as "\nuser: " and "\nassistant: " lines, with the reply last.
            Assert.That(assistant.ConversationSoFar(), Does.EndWith("\nuser: second document\nassistant: read second document"));
        }
    }
}
