/*
 * Signs a user in and loads that user's profile. Login posts the user name and password as JSON
 * and deserializes the validator answer. GetUserListByUserId then fetches the user by id, with the
 * token passed in as a Bearer header.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SupervisionMobile.ViewModel;
using Newtonsoft.Json;


namespace SupervisionMobile.API
{
    public class LoginAPI
    {
        HttpClient client;

        public LoginAPI()
        {
            client = new HttpClient();

            // Caps buffered response bodies at 256000 bytes; a larger answer makes the request
            // throw, and the rethrow passes that exception on.
            client.MaxResponseContentBufferSize = 256000;
        }

        //null when the back end refuses the user name or password
        public async Task<UserValidatorViewModel> Login(LoginViewModel loginViewModel)
        {
            var uri = new Uri(Constants.RestUrlLogin);
            UserValidatorViewModel userValidator = null;

            try
            {
                StringContent content = new StringContent(JsonConvert.SerializeObject(loginViewModel),
                Encoding.UTF8, "application/json");

                HttpResponseMessage response = await client.PostAsync(uri, content);
                if (response.IsSuccessStatusCode)
                {
                    var content1 = await response.Content.ReadAsStringAsync();
                    userValidator = JsonConvert.DeserializeObject<UserValidatorViewModel>(content1);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return userValidator;
        }

        public async Task<UserViewModel> GetUserListByUserId(int userId, string token)
        {
            var uri = new Uri(string.Format(Constants.RestUrlUser, userId));
            // Stays null on a non-success status, for example when an unknown id answers 404.
            UserViewModel user = null;

            try
            {
                // The header is set on the shared client, so every later request from this
                // LoginAPI instance also carries this token.
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                HttpResponseMessage response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    user = JsonConvert.DeserializeObject<UserViewModel>(content);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return user;
        }
    }
}
