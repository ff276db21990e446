/*
 * Carries only the session and IP strings for cancelling a deletion task.
 */
namespace UniMail.Core.Dtos.Requests.User
{
    public class CancelUserDeletionTask
    {
        public string sess { get; set; }
        public string ip { get; set; }
    }
}
