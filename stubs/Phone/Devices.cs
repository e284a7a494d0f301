// Stand-in for the Android/iOS platform project and the phone's devices: the device services
// that the platform project registers with DependencyService.
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using SupervisionMobile;
using SupervisionMobile.API;
using SupervisionMobile.IServices;
using Xamarin.Forms;
using static Xamarin.Forms.DependencyService;

namespace Phone
{
    public class Devices : IIPAddressManager, IDevice, IKeyboard, IDialer, IEmailClient
    {
        public static void Register(string location)
        {
            var devices = new Devices();
            RegisterSingleton<IIPAddressManager>(devices);
            RegisterSingleton<IDevice>(devices);
            RegisterSingleton<IKeyboard>(devices);
            RegisterSingleton<IDialer>(devices);
            RegisterSingleton<IEmailClient>(devices);
            RegisterSingleton<IMyLocation>(new MyLocation(location));
            RegisterSingleton<IPhotoProvider>(new Camera());
            RegisterSingleton<ISoundProvider>(new Microphone());
        }

        public string GetIPAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(u => u.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a))?.ToString() ?? "127.0.0.1";
        }

        public string GetIdentifier()
        {
            string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
            return id.Length > 0 ? id : Dns.GetHostName();
        }

        public void HideKeyboard()
        {
            // Only prints a line in this stub; no on-screen keyboard is hidden, as it would be on
            // a phone.
            DeviceOutput.Write("KEYBOARD hidden");
        }

        public bool Dial(string number)
        {
            // Only prints the number and always answers true; no phone dialer is opened.
            DeviceOutput.Write("DIAL " + number);
            return true;
        }

        public void LaunchEmailClient(string toAddress)
        {
            // Only prints the address; no mail app is opened, as it would be on a phone.
            DeviceOutput.Write("EMAIL " + toAddress);
        }
    }

    public class LocationEventArgs : EventArgs, ILocationEventArgs
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class MyLocation : IMyLocation
    {
        readonly string[] place;

        public MyLocation(string location)
        {
            place = (location ?? "40.7128,-74.0060").Split(',');
        }

        public event EventHandler<ILocationEventArgs> locationObtained;

        public void ObtainMyLocation(bool locationAlreadyObtained)
        {
            // The argument is ignored, and locationObtained is raised at once with the fixed
            // coordinates, where a phone would report a measured position.
            var args = new LocationEventArgs
            {
                lat = double.Parse(place[0], CultureInfo.InvariantCulture),
                lng = double.Parse(place[1], CultureInfo.InvariantCulture)
            };
            DeviceOutput.Write(string.Format(CultureInfo.InvariantCulture, "LOCATION {0},{1}", args.lat, args.lng));
            locationObtained?.Invoke(this, args);
        }
    }

    public class Camera : IPhotoProvider
    {
        // A 1x1 white baseline JPEG: the picture taken when none is handed in.
        static readonly byte[] BlankJpeg = Convert.FromHexString("FFD8FFDB004300" + string.Concat(Enumerable.Repeat("01", 64))
            + "FFC0000B080001000101011100FFC40014000100" + new string('0', 28) + "0AFFC40014100100" + new string('0', 30)
            + "FFDA0008010100003F007F0FFFD9");

        public async Task<string> UploadPhoto(int userid, byte[] imageBytes)
        {
            string name = await new PhotoAPI().UploadPhoto(userid, imageBytes ?? BlankJpeg);
            DeviceOutput.Write("PHOTO uploaded: " + name);
            return name;
        }
    }

    public class Microphone : ISoundProvider
    {
        DateTime started = DateTime.UtcNow;

        public void StartAudioRecording()
        {
            started = DateTime.UtcNow;
            DeviceOutput.Write("RECORDING started");
        }

        public async Task<string> StopAudioRecording(int userid)
        {
            // A WAV of silence as long as the recording lasted: PCM, 8000 Hz, mono, 16 bits.
            int size = (int)(Math.Max(0.25, (DateTime.UtcNow - started).TotalSeconds) * 8000) * 2;
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write("RIFF"u8);
                writer.Write(36 + size);
                writer.Write("WAVEfmt "u8);
                writer.Write(Convert.FromHexString("1000000001000100401F0000803E000002001000"));
                writer.Write("data"u8);
                writer.Write(size);
                writer.Write(new byte[size]);
            }
            using (var client = new HttpClient())
            {
                var content = new MultipartFormDataContent();
                content.Add(new ByteArrayContent(stream.ToArray()), "file", "Recording.wav");
                HttpResponseMessage response = await client.PostAsync(Constants.RestUrlFile, content);
                string name = await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
                DeviceOutput.Write("RECORDING stopped: " + name);
                return name;
            }
        }
    }
}
