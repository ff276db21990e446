/*
 * Maps the provider's reply to a message upload into the core UploadMessageReponse. Convert copies
 * success, error and code. It rebuilds the nested Message with the new id and mailbox only when
 * the reply includes one; otherwise message is left unset.
 */
namespace UniMailProvider.Responces.Message
{
    using System;
    using UniMail.Core.Dtos.Responces.Message;

    public class UploadMessageReponse
    {
        public bool success { get; set; }
        public Message message { get; set; }
        public string error { get; set; }
        public string code { get; set; }
        public UniMail.Core.Dtos.Responces.Message.UploadMessageReponse Convert(UploadMessageReponse obj)
        {
            UniMail.Core.Dtos.Responces.Message.UploadMessageReponse uploadMessageReponse = new UniMail.Core.Dtos.Responces.Message.UploadMessageReponse();
            uploadMessageReponse.success = obj.success;
            if (obj.message != null)
            {
                UniMail.Core.Dtos.Responces.Message.Message message = new UniMail.Core.Dtos.Responces.Message.Message();
                message.id = obj.message.id;
                message.mailbox = obj.message.mailbox;
                uploadMessageReponse.message = message;
            }
            uploadMessageReponse.error = obj.error;
            uploadMessageReponse.code = obj.code;
            return uploadMessageReponse;
        }
    }
    /// <summary>
    /// Here id is an integer, whereas the submit reply's Message uses a string id.
    /// </summary>
    public class Message
    {
        public int id { get; set; }
        public string mailbox { get; set; }
    }
}
