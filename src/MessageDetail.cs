using PELVOVANCareToolkit.BaseClasses;

namespace MessagePL
{
    /// <summary>
    /// The two sections of the message file. SYSTEM and PROMOTION are the same two under the
    /// converter's names.
    /// </summary>
    public enum MessageType
    {
        ImportantInformation,
        HotTopics,
        SYSTEM = ImportantInformation,
        PROMOTION = HotTopics
    }

    /// <summary>
    /// WARNING is Critical under the converter's name.
    /// </summary>
    public enum MessageLevel
    {
        Normal,
        Critical,
        WARNING = Critical
    }

    /// <summary>
    /// One message of the message file.
    /// </summary>
    public class MessageDetail : BaseViewModel
    {
        private bool _read;

        public string Id { get; set; }
        public string Message { get; set; }
        public string LinkUrl { get; set; }
        public MessageType MessageType { get; set; }
        public MessageLevel Level { get; set; }

        public bool Read
        {
            get { return _read; }
            set
            {
                _read = value;
                OnPropertyChanged("Read");
            }
        }
    }
}
