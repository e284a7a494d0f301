/*
 * Posts a payment as JSON with the stored bearer token and turns the HTTP reply into a
 * PaymentViewModel, or into null for a 400 response.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SupervisionMobile;
using SupervisionMobile.ViewModel;
using Xamarin.Forms;

namespace CourtPay.API
{
    public class ProcessPaymentAPI
    {
        /// <summary>
        /// One HttpClient per instance; its default Authorization header is replaced on every call.
        /// </summary>
        HttpClient client;
        public ProcessPaymentAPI()
        {
            client = new HttpClient();
        }

        public async Task<PaymentViewModel> MakePayment(PaymentViewModel paymentViewModel)
        {
            // RestUrlPayment has no {0}, so the format call leaves it unchanged.
            var uri = new Uri(string.Format(Constants.RestUrlPayment, string.Empty));
            PaymentViewModel _paymentViewModel = new PaymentViewModel();
            try
            {
                var content = new StringContent(
                JsonConvert.SerializeObject(paymentViewModel),
                     Encoding.UTF8,
                         "application/json");

                // Requires a "token" entry in Application.Current.Properties; the dictionary
                // indexer throws if the key is absent.
                string token = Convert.ToString(Application.Current.Properties["token"]);
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                HttpResponseMessage response = await client.PostAsync(uri, content);
                if (response.IsSuccessStatusCode)
                {
                    _paymentViewModel = JsonConvert.DeserializeObject<PaymentViewModel>(await response.Content.ReadAsStringAsync());
                }
                else if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    // Callers must handle null here, because the body of a 400 reply is not read.
                    _paymentViewModel = null;
                }
                else
                {
                    // Other failure codes still deserialize the body, so the returned model can
                    // carry the server's error fields instead of a transaction.
                    _paymentViewModel = JsonConvert.DeserializeObject<PaymentViewModel>(await response.Content.ReadAsStringAsync());
                }
                return _paymentViewModel;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
