/*
 * Keeps the company name list in the local file CompanyNames.txt through IFileService. It reads
 * and deserializes the JSON list, writes the list back as indented camel-case JSON, and reports
 * whether the file is older than Configuration.TimeUpdateCompanyNames so callers know when to
 * refresh it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GartaVel.Core.Configurations;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Models;
using GartaVel.Core.Providers.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GartaVel.Core.Helpers
{
    public class FileCompaniesHelper : IFileCompaniesHelper
    {
        private string _filePath;
        private readonly IFileService _fileService;

        public FileCompaniesHelper(IFileService fileService)
        {
            _fileService = fileService;
            _filePath = fileService.GetPath("CompanyNames.txt");
        }

        public async Task<IEnumerable<SelectCompanyItemModel>> GetAllComnpaniesName()
        {
            var contentFile = await _fileService.GetContent(_filePath);
            // A missing or empty file yields null rather than an empty list, so callers must check
            // for null.
            if (string.IsNullOrEmpty(contentFile))
                return null;

            return JsonConvert.DeserializeObject<IEnumerable<SelectCompanyItemModel>>(contentFile);
        }

        public void SaveComnpaniesName(IEnumerable<SelectCompanyItemModel> companiesName)
        {
            // Camel-case names still read back, because Json.NET matches property names
            // case-insensitively when deserializing; null properties are left out of the file.
            var settings = new JsonSerializerSettings()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore
            };

            string json = JsonConvert.SerializeObject(companiesName, Formatting.Indented, settings);
            _fileService.WriteLine(_filePath, json, true, false);
        }

        public bool CheckUpdate()
        {
            // With the one-day interval, a file last modified 25 hours ago returns true.
            var currentDate = DateTime.Now;
            var fileDate = _fileService.GetLastModified(_filePath);

            return (currentDate - fileDate) > Configuration.TimeUpdateCompanyNames;
        }
    }
}
