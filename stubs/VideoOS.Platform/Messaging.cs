// Stand-in: a plain stand-in of the VMS and its SDK, written from the callers in this repository,
// with only the members they call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VideoOS.Platform.Messaging
{
    public delegate object MessageReceiver(Message message, FQID destination, FQID sender);

    public class Message
    {
        public Message(string messageId)
        {
            MessageId = messageId;
        }

        public string MessageId { get; }
        public object Data { get; set; }
        public string Reason { get; set; }
    }

    public static class MessageId
    {
        public static class Server
        {
            public const string NewEventCommand = "Server.NewEventCommand";
            public const string ConfigurationChangedIndication = "Server.ConfigurationChangedIndication";
        }

        public static class Control
        {
            public const string TriggerCommand = "Control.TriggerCommand";
            public const string MaximizeCommand = "Control.MaximizeCommand";
            public const string RestoreCommand = "Control.RestoreCommand";
        }

        public static class SmartClient
        {
            public const string ViewItemControlCommand = "SmartClient.ViewItemControlCommand";
            public const string ThemeChangedIndication = "SmartClient.ThemeChangedIndication";
        }
    }

    public class MessageIdFilter
    {
        public MessageIdFilter(string messageId)
        {
            MessageId = messageId;
        }

        public string MessageId { get; }
    }

    public class CommunicationIdFilter
    {
        public CommunicationIdFilter(string messageId)
        {
            MessageId = messageId;
        }

        public string MessageId { get; }
    }

    public static class MessageCommunicationManager
    {
        private static readonly Dictionary<ServerId, MessageCommunication> _communications = new Dictionary<ServerId, MessageCommunication>();

        public static void Start(ServerId serverId)
        {
            lock (_communications)
                if (!_communications.ContainsKey(serverId))
                    _communications.Add(serverId, new MessageCommunication());
        }

        public static MessageCommunication Get(ServerId serverId)
        {
            lock (_communications)
                return _communications.TryGetValue(serverId, out var communication) ? communication : null;
        }
    }

    /// <summary>
    /// Message exchange between the VMS's programs; they all run in this process here, so it is
    /// always connected and delivers at once.
    /// </summary>
    public class MessageCommunication
    {
        private readonly Receivers _receivers = new Receivers();

#pragma warning disable CS0067 // the connection never changes in one process
        public event EventHandler ConnectionStateChangedEvent;
#pragma warning restore CS0067

        public bool IsConnected => true;

        public object RegisterCommunicationFilter(MessageReceiver receiver, CommunicationIdFilter filter)
        {
            return _receivers.Add(filter.MessageId, receiver);
        }

        public void UnRegisterCommunicationFilter(object registration)
        {
            _receivers.Remove(registration);
        }

        /// <summary>
        /// The destination endpoint is ignored here, and every filter registered for the id gets
        /// the message, unlike the SDK, where a non-null endpoint limits delivery to that endpoint.
        /// </summary>
        public void TransmitMessage(Message message, FQID destination, FQID destinationEndpoint, FQID sender)
        {
            _receivers.Deliver(message, destination, sender);
        }
    }

    /// <summary>
    /// Receivers registered by message id, called in the sender's thread.
    /// </summary>
    internal class Receivers
    {
        private readonly List<Registration> _registrations = new List<Registration>();

        public object Add(string messageId, MessageReceiver receiver)
        {
            var registration = new Registration { MessageId = messageId, Receiver = receiver };
            lock (_registrations)
                _registrations.Add(registration);
            return registration;
        }

        public void Remove(object registration)
        {
            lock (_registrations)
                _registrations.Remove(registration as Registration);
        }

        public void Deliver(Message message, FQID destination, FQID sender)
        {
            List<Registration> registrations;
            lock (_registrations)
                registrations = _registrations.Where(registration => registration.MessageId == message.MessageId).ToList();
            foreach (var registration in registrations)
                registration.Receiver(message, destination, sender);
        }

        private class Registration
        {
            public string MessageId;
            public MessageReceiver Receiver;
        }
    }
}
