/*
 * Posts event logs to the back end. One event goes to the single-event URL and the whole
 * App.EventLogList goes to the list URL, both through PostEvents, which serializes the payload as
 * JSON.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SupervisionMobile.ViewModel;
using Newtonsoft.Json;


namespace SupervisionMobile.API
{
    public class EventLogAPI
    {
        HttpClient client;

        public EventLogAPI()
        {
            client = new HttpClient();
        }

        //called inside catch blocks too: a failed post answers false and never throws
        public async Task<bool> SaveEventToSolratorTicketingSystem(EventLogViewModel eventLogViewModel)
        {
            return await PostEvents(Constants.RestUrlEventLog, eventLogViewModel);
        }

        public async Task<bool> LogEventList()
        {
            // Posts the whole shared list in one request; the list is not cleared here, whatever
            // the result.
            return await PostEvents(Constants.RestUrlEventLogTickets, App.EventLogList);
        }

        private async Task<bool> PostEvents(string url, object events)
        {
            try
            {
                var uri = new Uri(url);
                StringContent content = new StringContent(JsonConvert.SerializeObject(events),
                Encoding.UTF8, "application/json");

                HttpResponseMessage response = await client.PostAsync(uri, content);
                // Answers only whether the status was a success; the response body is never read.
                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
