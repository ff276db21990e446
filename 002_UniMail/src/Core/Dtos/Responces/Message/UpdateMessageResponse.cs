/*
 * Update result with a success flag, an id list, the updated count, and error and code strings.
 */
using System.Collections.Generic;

namespace UniMail.Core.Dtos.Responces.Message
{
    public class UpdateMessageResponse
    {
        public bool success { get; set; }
        public List<string> id { get; set; }
        public int updated { get; set; }
        public string error { get; set; }
        public string code { get; set; }
    }
}
