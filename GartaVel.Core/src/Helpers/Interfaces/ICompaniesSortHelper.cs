/*
 * Filters a sequence of selectable companies by a query string and returns the matches as an
 * array.
 */
using System.Collections.Generic;
using GartaVel.Core.Models;

namespace GartaVel.Core.Helpers.Interfaces
{
    public interface ICompaniesSortHelper
    {
        SelectCompanyItemModel[] GetFilteredCompanies(string query, IEnumerable<SelectCompanyItemModel> source);
    }
}
