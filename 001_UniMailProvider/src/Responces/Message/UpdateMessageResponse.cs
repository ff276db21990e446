/*
 * Maps the provider's reply to a message update into the core UpdateMessageResponse by copying its
 * five fields one to one. id is a list of identifiers and updated a count, both passed on as
 * given; Convert reads only its argument.
 */
namespace UniMailProvider.Responces.Message
{
    using System;
    using System.Collections.Generic;
    using UniMail.Core.Dtos.Responces.Message;
    public class UpdateMessageResponse
    {
        public bool success { get; set; }
        public List<string> id { get; set; }
        public int updated { get; set; }
        public string error { get; set; }
        public string code { get; set; }

        public UniMail.Core.Dtos.Responces.Message.UpdateMessageResponse Convert(UpdateMessageResponse obj)
        {
            UniMail.Core.Dtos.Responces.Message.UpdateMessageResponse updateMessageResponse = new UniMail.Core.Dtos.Responces.Message.UpdateMessageResponse();
            updateMessageResponse.success = obj.success;
            updateMessageResponse.id = obj.id;
            updateMessageResponse.updated = obj.updated;
            updateMessageResponse.error = obj.error;
            updateMessageResponse.code = obj.code;
            return updateMessageResponse;
        }
    }

}
