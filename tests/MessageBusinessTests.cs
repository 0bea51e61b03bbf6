/*
 * Tests MessageBusiness against a real encrypted file. xUnit creates a new instance for each test,
 * so the constructor points the static message path at a fresh temp file and Dispose deletes it
 * afterwards. The part is resolved through a MEF TypeCatalog, the same way the host finds it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using PELVOVANCare.Utilities;
using PELVOVANCareToolkit.Encryption;
using Xunit;

namespace MessagePL.Tests
{
    public class MessageBusinessTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        private readonly IMessageBusiness _business =
            new CompositionContainer(new TypeCatalog(typeof(MessageBusiness))).GetExportedValue<IMessageBusiness>();

        public MessageBusinessTests()
        {
            // VCMessageXmlFilePath is static, so it must be set before any business call reads it.
            VCPathManager.VCMessageXmlFilePath = _file;
        }

        public void Dispose()
        {
            // File.Delete does not throw for a missing file, so this also works after a test that
            // never wrote one.
            File.Delete(_file);
        }

        private static string[] Describe(ObservableCollection<MessageDetail> messages)
        {
            // Levels and types are cast to int so the expected strings hold numbers, and Read
            // prints as True or False.
            return messages.Select(m => string.Join("|", m.Id, m.Message, m.LinkUrl, (int)m.Level, m.Read, (int)m.MessageType)).ToArray();
        }

        [Fact]
        public void ReadsBothSectionsAndMarksTheClickedMessageRead()
        {
            string cipherText;
            // Both sections hold a message with Id 1, and the hot topic has no Read attribute, so
            // it must read as unread.
            KeyUtilities.Aes.EncryptString(
                "<Messages><ImportantInformation>" +
                "<Message Id='1' Message='Update' LinkUrl='https://example.com/1' Level='Normal' Read='False' />" +
                "<Message Id='2' Message='Battery' LinkUrl='TipsAndTricks' Level='Critical' Read='True' />" +
                "</ImportantInformation><HotTopics>" +
                "<Message Id='1' Message='Tip' LinkUrl='https://example.com/tip' Level='Normal' />" +
                "</HotTopics></Messages>", out cipherText);
            File.WriteAllText(_file, cipherText);

            ObservableCollection<MessageDetail> important, hotTopics;
            _business.GetMessages(out important, MessageType.ImportantInformation);
            _business.GetMessages(out hotTopics, MessageType.HotTopics);
            // Levels and types by value: Normal 0, Critical 1; ImportantInformation 0, HotTopics 1.
            Assert.Equal(new[] { "1|Update|https://example.com/1|0|False|0", "2|Battery|TipsAndTricks|1|True|0" }, Describe(important));
            Assert.Equal(new[] { "1|Tip|https://example.com/tip|0|False|1" }, Describe(hotTopics));

            // Marking the first important message saves Read="True" to the file, not only on the
            // object.
            _business.UpdateMessageState(important[0]);
            Assert.True(important[0].Read);

            _business.GetMessages(out important, MessageType.ImportantInformation);
            _business.GetMessages(out hotTopics, MessageType.HotTopics);
            // The second message was already read, so both now read true after reloading from the
            // file.
            Assert.Equal(new[] { true, true }, important.Select(m => m.Read));
            // The hot topic with the same Id 1 stays unread, which shows the update is limited to
            // its own section.
            Assert.False(hotTopics[0].Read);
        }

        [Fact]
        public void NoMessageFileGivesNoMessages()
        {
            ObservableCollection<MessageDetail> messages;
            // No file was written, so Load finds nothing and the result is an empty collection
            // rather than an error.
            _business.GetMessages(out messages, MessageType.ImportantInformation);
            Assert.Empty(messages);
        }
    }
}
