/*
 * Holds the fixed element and field names, plus one date-time format, used to build and read the
 * envelope and event messages exchanged with VALRELIN. The nested classes follow the message tree:
 * each one names its own element in a constant that starts with an underscore, and its other
 * constants name the child fields beneath it. Code that builds or reads a message walks these
 * classes from the root down, such as BusinessMessage, then BusinessEvent, then Event. None of
 * these classes has state or methods, so the only rule is that each value must match the key text
 * the other side expects, casing included.
 */
using System;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Constantes para envelope e eventos de mensagens Oportunidade x VALRELIN
    /// </summary>
    public class ConValrelinMessageConst
    {
        /// <summary>
        /// Formatação padrão de datetime para envio e leitura de objeto no barramento
        /// </summary>
        public const string FormatDateTime = "yyyy'-'MM'-'dd'T'HH':'mm':'ssZ";

        /// <summary>
        /// nameof yields the text "VALRELINBatch", so the value always equals the constant's own
        /// name, and renaming the constant changes the value it sends.
        /// </summary>
        public const string VALRELINBatch = nameof(VALRELINBatch);
        public const string VALRELINMessage = nameof(VALRELINMessage);
        public const string ProductName = "RM";

        public class MessagePayload
        {
            public const string _MessagePayload = "MessagePayload";

            public class Message
            {
                public const string _Message = "Message";
            }
        }

        public class MessageInformation
        {
            public const string _MessageInformation = "MessageInformation";
            /// <summary>
            /// Lowercase, unlike the PascalCase keys beside it; the value is the exact key text, so
            /// its casing must not be changed.
            /// </summary>
            public const string Version = "version";
            public const string UUID = "UUID";
            public const string Type = "Type";
            public const string Transaction = "Transaction";
            public const string StandardVersion = "StandardVersion";
            public const string SourceApplication = "SourceApplication";
            public const string CompanyId = "CompanyId";
            public const string BranchId = "BranchId";
            public const string UserId = "UserId";
            public const string CompanySharingMode = "CompanySharingMode";
            public const string BusinessUnitySharingMode = "BusinessUnitySharingMode";
            public const string BranchSharingMode = "BranchSharingMode";
            public const string InternalId = "InternalId";
            public const string GeneratedOn = "GeneratedOn";

            public class Product
            {
                public const string _Product = "Product";
                /// <summary>
                /// Product uses lowercase "name" and "version", while MessageInformation's other
                /// fields are PascalCase.
                /// </summary>
                public const string Name = "name";
                public const string Version = "version";
            }

            public class DeliveryType
            {
                public const string _DeliveryType = "DeliveryType";
                public const string Async = "Async";
                public const string Sync = "Sync";
            }
        }

        public class BusinessMessage
        {
            public const string _BusinessMessage = "BusinessMessage";

            public class BusinessEvent
            {
                public const string _BusinessEvent = "BusinessEvent";
                public const string Entity = "Entity";

                public class Event
                {
                    public const string _Event = "Event";
                    public const string upsert = "upsert";
                    public const string delete = "delete";
                }

                public class Identification
                {
                    public const string _Identification = "Identification";

                    public class Key
                    {
                        /// <summary>
                        /// The Key element itself is "key" in lowercase, while its children Name
                        /// and InternalId follow other casings.
                        /// </summary>
                        public const string _Key = "key";
                        public const string Name = "name";
                        public const string InternalId = "InternalId";
                    }
                }
            }

            public class BusinessRequest
            {
                public const string _BusinessRequest = "BusinessRequest";
                public const string Operation = "Operation";
            }

            public class BusinessContent
            {
                public const string _BusinessContent = "BusinessContent";
            }
        }

        public class ResponseMessage
        {
            public const string _ResponseMessage = "ResponseMessage";
            /// <summary>
            /// Two distinct values: _ResponseMessage names the element, while _ResponseMessageType
            /// holds the shorter "Response" text kept beside it.
            /// </summary>
            public const string _ResponseMessageType = "Response";

            public class ReceivedMessage
            {
                public const string _ReceivedMessage = "ReceivedMessage";
                public const string SentBy = "SentBy";
                public const string UUID = "UUID";
                public const string MessageContent = "MessageContent";

                /// <summary>
                /// Holds the same upsert and delete texts as BusinessEvent.Event. The two are
                /// separate constants, so changing one leaves the other as it was.
                /// </summary>
                public class Event
                {
                    public const string _Event = "Event";
                    public const string upsert = "upsert";
                    public const string delete = "delete";
                }
            }

            public class ProcessingInformation
            {
                public const string _ProcessingInformation = "ProcessingInformation";
                public const string ProcessedOn = "ProcessedOn";
                public const string Status = "Status";

                public class ListOfMessages
                {
                    public const string _ListOfMessages = "ListOfMessages";
                    public const string Message = "Message";
                    /// <summary>
                    /// The ListOfMessages attributes type and code are lowercase, while the Message
                    /// entry is PascalCase.
                    /// </summary>
                    public const string Type = "type";
                    public const string Code = "code";
                }
            }

            public class ReturnContent
            {
                public const string _ReturnContent = "ReturnContent";

                public class ListOfInternalId
                {
                    public const string _ListOfInternalId = "ListOfInternalId";

                    public class InternalId
                    {
                        public const string _InternalId = "InternalId";
                        public const string Name = "Name";
                        public const string Origin = "Origin";
                        public const string Destination = "Destination";
                    }
                }
            }
        }

        public class ReceiptMessage
        {
            public const string _ReceiptMessage = "ReceiptMessage";
            /// <summary>
            /// Pairs the element name "ReceiptMessage" with the shorter "Receipt", the same way
            /// ResponseMessage does.
            /// </summary>
            public const string _ReceiptMessageType = "Receipt";

            /// <summary>
            /// Repeats the SentBy, UUID and MessageContent keys of ResponseMessage.ReceivedMessage
            /// but has no nested Event class.
            /// </summary>
            public class ReceivedMessage
            {
                public const string _ReceivedMessage = "ReceivedMessage";
                public const string SentBy = "SentBy";
                public const string UUID = "UUID";
                public const string MessageContent = "MessageContent";
            }

            public class ReceiptData
            {
                public const string _ReceiptData = "ReceiptData";
                public const string ReceivedOn = "ReceivedOn";
            }
        }
    }
}
