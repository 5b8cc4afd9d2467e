/*
 * Queries the Alpha Vantage API for symbol search and single-symbol quotes. The API key is kept
 * encrypted in device secure storage and decrypted on every request. SetEncryptedKeyCloudKey must
 * store a key before either query, or GetDecryptedKey throws, and ClearKey returns to that state.
 * The response classes map Alpha Vantage's numbered JSON keys to properties, and Company exposes
 * its quote strings through the IBaseCompany getters.
 */
using GartaVel.Core.Configurations;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Providers.Interfaces;
using Newtonsoft.Json;
using Plugin.SecureStorage;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GartaVel.Core.Providers
{
    public class AlphaVantageProvider : BaseProvider, IAlphaVantageProvider
    {
        /// <summary>
        /// Turns the stored encrypted key into the plain key for each request.
        /// </summary>
        private readonly ICryptographyHelper _cryptographyHelper;

        /// <summary>
        /// Secure storage entry under which the encrypted key is saved, read and deleted.
        /// </summary>
        private readonly string _cloudKeyStorageKey = "CloudKeyStorageKey";

        public AlphaVantageProvider(
            IHttpHelper httpHelper,
            ICryptographyHelper cryptographyHelper) : base(httpHelper)
        {
            _cryptographyHelper = cryptographyHelper;
        }

        public async Task<ResponseAlphaVantageCompaniesSearchModel> GetCompaniesByQuery(string query)
        { 
            // The key is read first, so a missing key throws before any escaping or network call.
            var apiKey = GetDecryptedKey();

            // Escaped, so a multi-word search or one with &, # or + stays one keywords value.
            query = Uri.EscapeDataString(query);

            // The decrypted key appears in the request URL.
            return await _httpHelper.Get<ResponseAlphaVantageCompaniesSearchModel>(
                $"{ApiEndpoints.AlphaVantageEndpoint}/query?function=SYMBOL_SEARCH&keywords={query}&apikey={apiKey}");
        }

        public async Task<CompanyQuote> GetCompanyDataBySymbol(string symbol)
        {
            // Like the search, this throws "CloudKey is empty" when no key has been stored.
            var apiKey = GetDecryptedKey();

            return await _httpHelper.Get<CompanyQuote>(
                $"{ApiEndpoints.AlphaVantageEndpoint}/query?function=GLOBAL_QUOTE&symbol={symbol}&apikey={apiKey}");
        }

        /// <summary>
        /// Stores the value as given. It is decrypted only when a query runs, so a bad value
        /// surfaces there and not here.
        /// </summary>
        public void SetEncryptedKeyCloudKey(string encryptedKey)
        {
            CrossSecureStorage.Current.SetValue(_cloudKeyStorageKey, encryptedKey);
        }

        /// <summary>
        /// After this call, every query throws until a new key is set.
        /// </summary>
        public void ClearKey()
        {
            CrossSecureStorage.Current.DeleteKey(_cloudKeyStorageKey);
        }

        private string GetDecryptedKey()
        {
            var encryptedCloudKey = CrossSecureStorage.Current.GetValue(_cloudKeyStorageKey);

            // Null and empty are treated alike, since either means no key was stored.
            if (string.IsNullOrEmpty(encryptedCloudKey))
            {
                throw new Exception("CloudKey is empty");
            }

            return _cryptographyHelper.DecryptCloudKey(encryptedCloudKey);
        }
    }

    public class ResponseAlphaVantageCompaniesSearchModel
    {
        [JsonProperty("bestMatches")]
        public IEnumerable<CompanySearchModel> Companies { get; set; }

        /// <summary>
        /// Starts empty so callers can enumerate Companies even before deserialization fills it.
        /// </summary>
        public ResponseAlphaVantageCompaniesSearchModel()
        {
            Companies = new List<CompanySearchModel>();
        }
    }

    public class CompanyQuote
    {
        /// <summary>
        /// The JSON key contains a space, so an explicit name is needed to map it.
        /// </summary>
        [JsonProperty("Global Quote")]
        public Company Quote { get; set; }
    }
    
    public class Company : IBaseCompany
    {
        [JsonProperty("01. symbol")]
        public string Symbol { get; set; }

        [JsonProperty("02. open")]
        public string Open { get; set; }

        [JsonProperty("03. high")]
        public string High { get; set; }

        [JsonProperty("04. low")]
        public string Low { get; set; }

        [JsonProperty("05. price")]
        public string Price { get; set; }

        [JsonProperty("06. volume")]
        public string Volume { get; set; }

        [JsonProperty("08. previous close")]
        public string PreviousClose { get; set; }

        [JsonProperty("09. change")]
        public string Change { get; set; }

        [JsonProperty("10. change percent")]
        public string ChangePercent { get; set; }

        /// <summary>
        /// The IBaseCompany getters return the raw strings; GetClose maps to the previous close.
        /// </summary>
        public string GetSymbol => Symbol;
        public string GetPrice => Price;
        public string GetOpen => Open;
        public string GetClose => PreviousClose;
        public string GetHigh => High;
        public string GetLow => Low;
        public string GetChange => Change;
        /// <summary>
        /// Strips the percent sign, so "1.23%" becomes "1.23", and a null value stays null.
        /// </summary>
        public string GetChangePercent => ChangePercent?.Replace("%", "");
        public string GetVolume => Volume;
    }

    public class CompanySearchModel
    {
        [JsonProperty("1. symbol")]
        public string Symbol { get; set; }

        [JsonProperty("2. name")]
        public string Name { get; set; }

        [JsonProperty("3. type")]
        public string Type { get; set; }

        [JsonProperty("4. region")]
        public string Region { get; set; }

        [JsonProperty("5. marketOpen")]
        public string MarketOpen { get; set; }

        [JsonProperty("6. marketClose")]
        public string MarketClose { get; set; }

        [JsonProperty("7. timezone")]
        public string Timezone { get; set; }

        [JsonProperty("8. currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Every field, including numbers such as the score, is kept as a string.
        /// </summary>
        [JsonProperty("9. matchScore")]
        public string MatchScore { get; set; }
    }
}
