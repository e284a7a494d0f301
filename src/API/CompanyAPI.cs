/*
 * Fetches one company's details by id with a GET that carries the stored Bearer token. It blocks
 * on .Result rather than awaiting, and deserializes the answer into a Company.
 */
using System;
using System.Net.Http;
using SupervisionMobile.ViewModel;
using Newtonsoft.Json;


namespace SupervisionMobile.API
{
    public class CompanyAPI
    {
        HttpClient client;

        public CompanyAPI()
        {
            client = new HttpClient();
        }

        public Company GetCompanyDetails(int companyId)
        {
            var uri = new Uri(string.Format(Constants.RestUrlCompany, companyId));
            // Stays null when the status is not a success, so callers must check for null.
            Company company = null;

            try
            {
                var token = Convert.ToString(Xamarin.Forms.Application.Current.Properties["token"]);
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                // .Result blocks the calling thread until the response arrives, and a failure
                // surfaces wrapped in an AggregateException.
                HttpResponseMessage response = client.GetAsync(uri).Result;
                if (response.IsSuccessStatusCode)
                {
                    var content = response.Content.ReadAsStringAsync().Result;
                    company = JsonConvert.DeserializeObject<Company>(content);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return company;
        }
    }
}
