/*
 * Quota recalculation result with current and previous storage as long values, or an error and
 * code.
 */
namespace UniMail.Core.Dtos.Responces.User
{
    public class UserQuotaCalculation
    {
        public bool success { get; set; }
        public long storageUsed { get; set; }
        public long previousStorageUsed { get; set; }
        public string error { get; set; }
        public string code { get; set; }
    }
}
