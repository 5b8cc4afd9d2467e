/*
 * Reads the full list of selectable companies asynchronously, saves a list synchronously, and
 * exposes CheckUpdate, a parameterless boolean check.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GartaVel.Core.Models;

namespace GartaVel.Core.Helpers.Interfaces
{
    public interface IFileCompaniesHelper
    {
        Task<IEnumerable<SelectCompanyItemModel>> GetAllComnpaniesName();

        void SaveComnpaniesName(IEnumerable<SelectCompanyItemModel> companiesName);

        bool CheckUpdate();
    }
}
