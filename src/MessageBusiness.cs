/*
 * Reads and updates the encrypted message file. Every call reloads and decrypts the whole file,
 * and nothing is cached between calls. GetMessages turns the children of the section's element
 * into MessageDetail objects. UpdateMessageState sets Read="True" on the matching child, then
 * re-encrypts and rewrites the entire file.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELVOVANCare.Utilities;
using PELVOVANCareToolkit.Encryption;

namespace MessagePL
{
    /// <summary>
    /// Reads the messages from the encrypted message file that the host keeps, and marks them read
    /// there. Each child of the ImportantInformation or HotTopics element is one message.
    /// </summary>
    [Export(typeof(IMessageBusiness))]
    public class MessageBusiness : IMessageBusiness
    {
        public void GetMessages(out ObservableCollection<MessageDetail> messages, MessageType messageType)
        {
            messages = new ObservableCollection<MessageDetail>();
            // Load gives null when the file is missing or won't decrypt, and GetMessageNodes turns
            // that into no nodes, so messages comes back empty rather than null.
            foreach (XElement node in GetMessageNodes(Load(), messageType))
            {
                // A missing Level attribute makes Enum.Parse throw; "WARNING" parses to Critical.
                // Read is true only for the exact text "True", so an absent attribute or "true"
                // gives false. MessageType comes from the argument, not from the file.
                messages.Add(new MessageDetail
                {
                    Id = (string)node.Attribute("Id"),
                    Message = (string)node.Attribute("Message"),
                    LinkUrl = (string)node.Attribute("LinkUrl"),
                    Level = (MessageLevel)Enum.Parse(typeof(MessageLevel), (string)node.Attribute("Level")),
                    Read = (string)node.Attribute("Read") == "True",
                    MessageType = messageType
                });
            }
        }

        public void UpdateMessageState(MessageDetail message)
        {
            XDocument doc = Load();
            // The Id is matched only within the message's own section, so Id 1 in
            // ImportantInformation and Id 1 in HotTopics are different messages. If Ids repeat,
            // only the first match is marked.
            XElement node = GetMessageNodes(doc, message.MessageType).FirstOrDefault(n => (string)n.Attribute("Id") == message.Id);
            if (node != null)
            {
                node.SetAttributeValue("Read", "True");
                string cipherText;
                KeyUtilities.Aes.EncryptString(doc.ToString(), out cipherText);
                File.WriteAllText(VCPathManager.VCMessageXmlFilePath, cipherText);
            }

            // The in-memory flag is set even when no file or matching node was found, so the view
            // shows the message as read while the file stays unchanged.
            message.Read = true;
        }

        private static XDocument Load()
        {
            string xml;
            if (File.Exists(VCPathManager.VCMessageXmlFilePath)
                && KeyUtilities.Aes.DecryptString(File.ReadAllText(VCPathManager.VCMessageXmlFilePath), out xml))
            {
                return XDocument.Parse(xml);
            }

            return null;
        }

        private static XElement[] GetMessageNodes(XDocument doc, MessageType messageType)
        {
            // Every type other than HotTopics, including the SYSTEM alias, maps to
            // ImportantInformation.
            string name = messageType == MessageType.HotTopics ? "HotTopics" : "ImportantInformation";
            // Only the first element with that name, at any depth, is used. All of its direct
            // children count as messages, whatever their element name.
            return doc == null ? new XElement[0] : doc.Descendants(name).Take(1).Elements().ToArray();
        }
    }
}
