using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;


namespace SupervisionMobile.API
{
    public class PhotoAPI
    {
        HttpClient client;

        public PhotoAPI()
        {
            client = new HttpClient();

        }

        public async Task<string> UploadPhoto(int userId, byte[] byteArray)
        {
            try
            {
                var uri = new Uri(Constants.RestUrlFile);
                var httpClient = new HttpClient();


                var multipartFormDataContent = new MultipartFormDataContent();

                var byteArrayContent = new ByteArrayContent(byteArray, 0, byteArray.Count());
                multipartFormDataContent.Add(byteArrayContent, "file", "Photo.jpg");
                HttpResponseMessage httpResponseMessage = await httpClient.PostAsync(uri, multipartFormDataContent);

                httpResponseMessage.EnsureSuccessStatusCode();


                String resultImageName = await httpResponseMessage.Content.ReadAsStringAsync();
                httpClient.Dispose();
                return resultImageName;
            }
            catch (Exception ex)
            {

                throw;
            }
        }

    }
}
