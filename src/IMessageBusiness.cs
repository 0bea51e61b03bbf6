/*
 * The contract that MEF resolves to read one section's messages and to mark one message read.
 */
using System.Collections.ObjectModel;

namespace MessagePL
{
    public interface IMessageBusiness
    {
        void GetMessages(out ObservableCollection<MessageDetail> messages, MessageType messageType);
        void UpdateMessageState(MessageDetail message);
    }
}
