// Stand-in: a plain stand-in of the VMS and its SDK, written from the callers in this repository,
// with only the members they call.
using System;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
    /// <summary>
    /// The VMS environment of the running program: its site, its message bus and its log, which
    /// prints to the console.
    /// </summary>
    public class EnvironmentManager
    {
        private readonly Receivers _receivers = new Receivers();

        public static EnvironmentManager Instance { get; } = new EnvironmentManager();

        public FQID MasterSite { get; } = new FQID(new ServerId(), Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty);

        public bool TraceMessageCommunication { get; set; }

        public object RegisterReceiver(MessageReceiver receiver, MessageIdFilter filter)
        {
            return _receivers.Add(filter.MessageId, receiver);
        }

        public void UnRegisterReceiver(object registration)
        {
            _receivers.Remove(registration);
        }

        /// <summary>
        /// Delivers the message to every receiver registered for its id; the VMS gives a
        /// destination for commands aimed at one item.
        /// </summary>
        public void SendMessage(Message message, FQID destination = null)
        {
            _receivers.Deliver(message, destination, null);
        }

        public void Log(bool error, string where, string message)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {(error ? "ERROR" : "INFO ")} [{where}] {message}");
        }
    }
}
