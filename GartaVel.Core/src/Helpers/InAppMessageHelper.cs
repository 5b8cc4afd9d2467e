/*
 * Remembers which in-app message ids were shown by keeping them as a JSON string array under one
 * secure storage key. Reads go through GetExistingRegisteredKeys, which treats a missing or
 * unreadable value as an empty list. Registering reads, appends and rewrites the whole array, and
 * clearing deletes the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.OneSignal;
using GartaVel.Core.Helpers.Interfaces;
using Newtonsoft.Json;
using Plugin.SecureStorage;

namespace GartaVel.Core.Helpers
{
    public class InAppMessageHelper : IInAppMessageHelper
    {
        private const string ViewedInAppMessages = "ViewedInAppMessages";

        public IEnumerable<string> ViewedMessagesKeys => GetExistingRegisteredKeys();

        public void RegisterMessageAsViewed(string messageId)
        {
            var existingRegisteredKeys = GetExistingRegisteredKeys().ToList();
            // Duplicates are skipped, so each id is stored once.
            if (existingRegisteredKeys.Contains(messageId))
                return;
            
            existingRegisteredKeys.Add(messageId);
            var registeredKeyList = JsonConvert.SerializeObject(existingRegisteredKeys);
            CrossSecureStorage.Current.SetValue(ViewedInAppMessages, registeredKeyList);
        }

        public bool CheckIsMessageIdRegistered(string messageId)
        {
            var existingRegisteredKeys = GetExistingRegisteredKeys();
            if (existingRegisteredKeys.Contains(messageId))
                return true;
            
            return false;
        }

        public void ClearRegisteredMesseges()
        {
            CrossSecureStorage.Current.DeleteKey(ViewedInAppMessages);
        }

        private IEnumerable<string> GetExistingRegisteredKeys()
        {
            if (!CrossSecureStorage.Current.HasKey(ViewedInAppMessages))
                return new List<string>();

            // Stored text that fails to deserialize is caught and treated as no viewed messages;
            // the next registration overwrites it.
            try {
                return JsonConvert.DeserializeObject<IEnumerable<string>>(CrossSecureStorage.Current.GetValue(ViewedInAppMessages));
            } catch {
                return new List<string>();
            }
        }
    }
}
