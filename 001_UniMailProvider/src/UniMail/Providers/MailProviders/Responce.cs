using UniMail.Data;

namespace UniMail.Providers.MailProviders
{
    /// <summary>
    /// The mail server's plain reply (success, id, error, code, message), read by the calls that
    /// answer an ActionResponce.
    /// </summary>
    public class Responce : ActionResponce
    {
        public static ActionResponce Convert(Responce obj)
        {
            return new ActionResponce
            {
                success = obj.success,
                id = obj.id,
                error = obj.error,
                code = obj.code,
                message = obj.message
            };
        }
    }
}
