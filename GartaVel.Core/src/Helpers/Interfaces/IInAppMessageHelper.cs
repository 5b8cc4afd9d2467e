/*
 * Tracks in-app message ids marked as viewed: register an id, test whether one is registered,
 * enumerate them, or clear them all.
 */
using System.Collections.Generic;

namespace GartaVel.Core.Helpers.Interfaces
{
    public interface IInAppMessageHelper
    {
        IEnumerable<string> ViewedMessagesKeys { get; }

        void RegisterMessageAsViewed(string messageId);

        bool CheckIsMessageIdRegistered(string messageId);

        void ClearRegisteredMesseges();
    }
}
