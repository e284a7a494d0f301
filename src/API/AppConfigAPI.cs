/*
 * Asks the back end for the app configuration. The caller's ConfigurationVm is posted as JSON to
 * the configuration URL, and the ConfigurationVm it answers is deserialized and returned.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SupervisionMobile.Models;
using Newtonsoft.Json;


namespace SupervisionMobile.API
{
    public class AppConfigAPI
    {
        HttpClient client;

        public AppConfigAPI()
        {
            client = new HttpClient();
        }

        public async Task<ConfigurationVm> GetConfigurationSettings(ConfigurationVm configurationVm)
        {
            var uri = new Uri(Constants.RestUrlAppConfig);
            // Starts as an empty ConfigurationVm, so a non-success status answers this default
            // object rather than null.
            var configuration = new ConfigurationVm();

            try
            {
                StringContent content = new StringContent(JsonConvert.SerializeObject(configurationVm),
                Encoding.UTF8, "application/json");

                HttpResponseMessage response = await client.PostAsync(uri, content);
                if (response.IsSuccessStatusCode)
                {
                    var content1 = await response.Content.ReadAsStringAsync();
                    configuration = JsonConvert.DeserializeObject<ConfigurationVm>(content1);
                }
            }
            catch (Exception)
            {
                // A bare throw passes transport and JSON errors to the caller with their original
                // stack trace.
                throw;
            }
            return configuration;
        }
    }
}
