// Part of the stand-in for the Xamarin.Forms package (plain objects, no rendering): the application and its resources.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        Page mainPage;
        ModalNavigation navigation;

        public Application() => Current = this;

        public static Application Current { get; set; }
        public Page MainPage { get => mainPage; set => mainPage = Adopt(value); }
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        internal INavigation Navigation => navigation ??= new ModalNavigation(this);

        /// <summary>
        /// Does nothing here; in Xamarin.Forms it writes Properties to the device's storage so they
        /// survive a restart.
        /// </summary>
        public Task SavePropertiesAsync() => Task.CompletedTask;

        public void SendStart() => OnStart();

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
    }

    [ContentProperty("Setters")]
    public class Style
    {
        public Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        internal void Apply(object target)
        {
            foreach (var setter in Setters)
            {
                XamlLoader.Set(target, setter.Property, setter.Value, null);
            }
        }
    }

    public class Setter
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }
}
