/*
 * Persists the current user id as text in secure storage under CurrentUser. Each read parses it
 * again, giving 0 when the value is missing or not a number.
 */
using GartaVel.Core.Helpers.Interfaces;
using Plugin.SecureStorage;

namespace GartaVel.Core.Helpers
{
    public class UserHelper : IUserHelper
    {
        private long _userId;
        public long UserId {
            get 
            {
                long.TryParse(CrossSecureStorage.Current.GetValue("CurrentUser"), out _userId);
                return _userId;
            }
            set 
            {
                CrossSecureStorage.Current.SetValue("CurrentUser", value.ToString());
            }
        }
    }
}
