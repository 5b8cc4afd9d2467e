/*
 * Offers GET and POST calls in two forms: one that only completes, and a generic one that resolves
 * to a result of type T.
 */
using System.Threading.Tasks;

namespace GartaVel.Core.Helpers.Interfaces
{
    public interface IHttpHelper
    {
        Task Get(string url);

        Task Post(string url, object data);

        Task<T> Get<T>(string url);

        Task<T> Post<T>(string url, object data);
    }
}
