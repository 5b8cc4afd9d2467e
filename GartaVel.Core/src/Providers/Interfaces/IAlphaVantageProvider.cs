/*
 * Searches companies by text, fetches a quote by symbol, takes an encrypted key through a setter,
 * and drops it with ClearKey.
 */
using System.Threading.Tasks;

namespace GartaVel.Core.Providers.Interfaces
{
    public interface IAlphaVantageProvider
    {
        Task<ResponseAlphaVantageCompaniesSearchModel> GetCompaniesByQuery(string query);

        Task<CompanyQuote> GetCompanyDataBySymbol(string symbol);

        void SetEncryptedKeyCloudKey(string encryptedKey);

        void ClearKey();
    }
}
