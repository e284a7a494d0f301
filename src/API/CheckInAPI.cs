/*
 * Sends one check-in to the back end. The CheckInViewModel is serialized to JSON and posted with
 * the stored sign-in token as a Bearer header, and the integer the back end answers is returned.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SupervisionMobile.ViewModel;
using Newtonsoft.Json;


namespace SupervisionMobile.API
{
    public class CheckInAPI
    {
        HttpClient client;

        public CheckInAPI()
        {
            client = new HttpClient();
        }

        //answers the CheckInId that the back end gave the check-in
        public async Task<int> SaveCheckIn(CheckInViewModel checkInViewModel)
        {
            var uri = new Uri(Constants.RestUrlCheckIn);

            try
            {
                StringContent content = new StringContent(JsonConvert.SerializeObject(checkInViewModel),
                Encoding.UTF8, "application/json");

                // Reads the token from the application's Properties dictionary; the indexer throws
                // if no "token" key was stored, so a sign-in must have run first.
                var token = Convert.ToString(Xamarin.Forms.Application.Current.Properties["token"]);
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                HttpResponseMessage response = await client.PostAsync(uri, content);
                // A failed status throws HttpRequestException here instead of answering a default.
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
