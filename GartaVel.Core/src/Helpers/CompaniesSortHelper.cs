/*
 * Searches a company list for a typed query and returns at most Constants.MAX_SEARCH_RESULTS_COUNT
 * matches in priority order: exact symbol, then name and symbol both starting with the query, then
 * name prefix, then symbol prefix. Each later pass fills only the slots still free and skips
 * companies already chosen. The method returns as soon as the list is full. Matching ignores case
 * and leading spaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GartaVel.Core.Configurations;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Models;

namespace GartaVel.Core.Helpers
{
    public class CompaniesSortHelper : ICompaniesSortHelper
    {
        public SelectCompanyItemModel[] GetFilteredCompanies(string query, IEnumerable<SelectCompanyItemModel> source)
        {
            // An empty query, or one made only of spaces, returns an empty array.
            if (!query.Where(x=> x != ' ').Any())
                return new SelectCompanyItemModel[0];

            // Counts only leading spaces; trailing ones stay, so "ibm " matches no symbol exactly.
            int spaceCounter = 0;
            foreach (var character in query)
            {
                if (character != ' ')
                    break;

                spaceCounter++;
            }

            if (spaceCounter != 0)
                query = query.Remove(0, spaceCounter);

            var takeCounter = Constants.MAX_SEARCH_RESULTS_COUNT;
            // Lower-cased like the symbols and names it is compared with.
            query = query.ToLower();
            var companiesFilteredBySymbol = source.Where(x => x.Symbol.ToLower() == query)
                .Take(takeCounter)
                .ToList();

            // Example with a limit of 10: three exact symbol hits leave 7 slots for the next pass.
            if (companiesFilteredBySymbol.Count == Constants.MAX_SEARCH_RESULTS_COUNT)
                return companiesFilteredBySymbol.ToArray();

            takeCounter = Constants.MAX_SEARCH_RESULTS_COUNT - companiesFilteredBySymbol.Count;
            // Requires both the name and the symbol to start with the query, which ranks companies
            // matching on both ahead of either alone.
            var companiesFilteredByNameAndSymbol = source.Where(x =>
                                                      x.Name.ToLower().StartsWith(query) &&
                                                      x.Symbol.ToLower().StartsWith(query) &&
                                                      !companiesFilteredBySymbol.Contains(x))
                                                  .Take(takeCounter).ToList();

            if (companiesFilteredByNameAndSymbol.Any())
                companiesFilteredBySymbol.AddRange(companiesFilteredByNameAndSymbol);

            if (companiesFilteredBySymbol.Count == Constants.MAX_SEARCH_RESULTS_COUNT)
                return companiesFilteredBySymbol.ToArray();

            takeCounter = Constants.MAX_SEARCH_RESULTS_COUNT - companiesFilteredBySymbol.Count;
            var companiesFilteredByName = source.Where(x => x.Name.ToLower().StartsWith(query)
                                                  && !companiesFilteredBySymbol.Contains(x))
                                                  .Take(takeCounter).ToList();

            if (companiesFilteredByName.Any())
                companiesFilteredBySymbol.AddRange(companiesFilteredByName);


            if (companiesFilteredBySymbol.Count == Constants.MAX_SEARCH_RESULTS_COUNT)
                return companiesFilteredBySymbol.ToArray();

            takeCounter = Constants.MAX_SEARCH_RESULTS_COUNT - companiesFilteredBySymbol.Count;
            // Last pass, by symbol prefix only; when all passes together find fewer companies, the
            // result is shorter than the limit.
            var companiesFilterdBySymbolTerm = source.Where(x => x.Symbol.ToLower().StartsWith(query)
                                                      && !companiesFilteredBySymbol.Contains(x)).Take(takeCounter).ToList();

            if (companiesFilterdBySymbolTerm.Any())
                companiesFilteredBySymbol.AddRange(companiesFilterdBySymbolTerm);

            return companiesFilteredBySymbol.ToArray();
        }
    }
}
