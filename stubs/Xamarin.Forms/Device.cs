// Part of the stand-in for the Xamarin.Forms package (plain objects, no rendering): the device, its output and its services.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public static class Device
    {
        /// <summary>
        /// Fixed to Android unless a test sets it; in Xamarin.Forms this property reports the
        /// running platform and has no public setter.
        /// </summary>
        public static TargetPlatform OS { get; set; } = TargetPlatform.Android;

        public static void OpenUri(Uri uri) => DeviceOutput.Write("OPEN " + uri.OriginalString);

        public static T OnPlatform<T>(T iOS, T Android, T WinPhone) => OS == TargetPlatform.iOS ? iOS : OS == TargetPlatform.Android ? Android : WinPhone;
    }

    public static class DeviceOutput
    {
        public static Action<string> Sink { get; set; } = Console.WriteLine;

        public static void Write(string line) => Sink?.Invoke(line);
    }

    public static class DependencyService
    {
        static readonly List<KeyValuePair<Type, Type>> registrations = new List<KeyValuePair<Type, Type>>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static void Register<T>() where T : class => Register<T, T>();

        public static void Register<TInterface, TImpl>() where TInterface : class where TImpl : class, TInterface => Add(typeof(TInterface), typeof(TImpl), null);

        public static void RegisterSingleton<T>(T instance) where T : class => Add(typeof(T), instance.GetType(), instance);

        /// <summary>
        /// Finds only types added through Register calls; Xamarin.Forms also finds classes marked
        /// with the Dependency attribute.
        /// </summary>
        public static T Get<T>() where T : class
        {
            lock (registrations)
            {
                var type = typeof(T);
                var impl = registrations.FirstOrDefault(r => r.Key == type).Value ?? registrations.FirstOrDefault(r => type.IsAssignableFrom(r.Value)).Value;
                if (impl == null)
                {
                    return null;
                }
                if (!instances.TryGetValue(impl, out var instance))
                {
                    instances[impl] = instance = Activator.CreateInstance(impl, true);
                }
                return (T)instance;
            }
        }

        static void Add(Type type, Type impl, object instance)
        {
            lock (registrations)
            {
                registrations.Insert(0, new KeyValuePair<Type, Type>(type, impl));
                if (instance != null)
                {
                    instances[impl] = instance;
                }
                else
                {
                    instances.Remove(impl);
                }
            }
        }
    }
}
