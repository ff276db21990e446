/*
 * Maps the provider's reply to a message submission into the core SubmitMessage. Convert copies
 * success, code and error. When the reply names a message, it builds a core Message with its
 * mailbox, id and queueId; without one, message is left unset. Convert reads only its argument.
 */
namespace UniMailProvider.Responces.SubmiMessage
{
    using System;
    using UniMail.Core.Dtos.Responces.SubmitMessage;

    public class SubmitMessage
    {
        public bool success { get; set; }
        public Message message { get; set; }
        public string code { get; set; }
        public string error { get; set; }

        public UniMail.Core.Dtos.Responces.SubmitMessage.SubmitMessage Convert(SubmitMessage obj)
        {
            UniMail.Core.Dtos.Responces.SubmitMessage.SubmitMessage submitMessage = new UniMail.Core.Dtos.Responces.SubmitMessage.SubmitMessage();
            submitMessage.success = obj.success;
            if (obj.message != null)
            {
                UniMail.Core.Dtos.Responces.SubmitMessage.Message message = new UniMail.Core.Dtos.Responces.SubmitMessage.Message()
                {
                    id = obj.message.id,
                    mailbox = obj.message.mailbox,
                    queueId = obj.message.queueId
                };
                submitMessage.message = message;
            }
            submitMessage.code = obj.code;
            submitMessage.error = obj.error;
            return submitMessage;
        }
    }
    /// <summary>
    /// All three fields, id included, are strings here.
    /// </summary>
    public class Message
    {
        public string mailbox { get; set; }
        public string id { get; set; }
        public string queueId { get; set; }
    }
}
