/*
 * Maps the provider's reply to a user quota recalculation into the core UserQuotaCalculation by
 * copying its five fields one to one. storageUsed and previousStorageUsed are longs passed on as
 * given, and no difference between them is computed here; Convert reads only its argument.
 */
namespace UniMailProvider.Responces.User
{
    using System;
    using UniMail.Core.Dtos.Responces.User;

    public class UserQuotaCalculation
    {
        public bool success { get; set; }
        public long storageUsed { get; set; }
        public long previousStorageUsed { get; set; }
        public string error { get; set; }
        public string code { get; set; }
        public UniMail.Core.Dtos.Responces.User.UserQuotaCalculation Convert(UserQuotaCalculation obj)
        {
            UniMail.Core.Dtos.Responces.User.UserQuotaCalculation userQuotaCalculation = new UniMail.Core.Dtos.Responces.User.UserQuotaCalculation();
            userQuotaCalculation.success = obj.success;
            userQuotaCalculation.storageUsed = obj.storageUsed;
            userQuotaCalculation.previousStorageUsed = obj.previousStorageUsed;
            userQuotaCalculation.error = obj.error;
            userQuotaCalculation.code = obj.code;
            return userQuotaCalculation;
                }

    }
}
