/*
 * Holds the result of an action: a success flag, an id, and error, code and message strings.
 */
namespace UniMail.Data
{
    public class ActionResponce
    {
        public bool success { get; set; }
        public string id { get; set; }
        public string error { get; set; }
        public string code { get; set; }
        public string message { get; set; }
    }

}
