/*
 * Shared base for the API providers, holding the HTTP helper that subclasses use for their
 * requests.
 */
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Providers.Interfaces;

namespace GartaVel.Core.Providers
{
    public class BaseProvider : IBaseProvider
    {
        protected readonly IHttpHelper _httpHelper;

        public BaseProvider(IHttpHelper httpHelper) => _httpHelper = httpHelper;
    }
}
