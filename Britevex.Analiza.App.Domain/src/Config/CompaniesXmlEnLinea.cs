/*
 * Holds the companies set up for upload as a list that round-trips through JSON. One constructor
 * parses the configuration text, another copies a chosen list, and ToString writes the whole list
 * back with System.Text.Json.
 */
using System.Text.Json;

namespace Britevex.Analiza.App.Domain.Config
{
    /// <summary>
    /// Class that represent al company that have set to upload the
    /// CFDIs and Anexo24 in Britevex XML en Línea
    /// </summary>
    public class CompaniesXmlEnLinea : List<CompanyXmlEnLinea>
    {
        /// <summary>
        /// Creates a new instance of this class using the json text.
        /// that is obtained from the configuration from Britevex XML en Línea
        /// </summary>
        /// <param name="configSource">json</param>
        public CompaniesXmlEnLinea(string configSource)
        {
            // Null, empty or whitespace-only text leaves the list empty instead of being parsed.
            if (string.IsNullOrWhiteSpace(configSource))
            {
                return;
            }

            List<CompanyXmlEnLinea> companiesConfig = JsonSerializer.Deserialize<List<CompanyXmlEnLinea>>(configSource);
            this.AddRange(companiesConfig);
        }

        /// <summary>
        /// Creates a new instance of this class using the list of companies selected.
        /// </summary>
        /// <param name="companies"></param>
        public CompaniesXmlEnLinea(List<CompanyXmlEnLinea> companies)
        {
            this.AddRange(companies);
        }

        /// <summary>
        /// Serialize as a json text
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Serializes the list items, so the output can be fed back into the string
            // constructor.
            return JsonSerializer.Serialize(this);
        }

    }
}
