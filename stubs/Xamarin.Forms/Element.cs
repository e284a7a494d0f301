// Part of the stand-in for the Xamarin.Forms package (plain objects, no rendering): the element tree.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) => Name = name;

        public string Name { get; }
    }

    public class Element
    {
        public Element Parent { get; set; }
        public string StyleId { get; set; }
        public object BindingContext { get; set; }
        public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        protected T Adopt<T>(T child) where T : Element
        {
            if (child != null)
            {
                child.Parent = this;
            }
            return child;
        }

        protected static IEnumerable<Element> Of(Element child) => child == null ? Enumerable.Empty<Element>() : new[] { child };
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement;
            IsFocused = isFocused;
        }

        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public class VisualElement : Element
    {
        Style style;

        public bool IsVisible { get; set; } = true;
        public bool IsFocused { get; private set; }
        public Color BackgroundColor { get; set; }
        public double WidthRequest { get; set; } = -1;
        public double HeightRequest { get; set; } = -1;
        /// <summary>
        /// Always -1 here because nothing is laid out; in Xamarin.Forms Width and Height hold the
        /// rendered size once layout has run.
        /// </summary>
        public double Width => -1;
        public double Height => -1;
        public INavigation Navigation => Application.Current.Navigation;

        public Style Style
        {
            get => style;
            set
            {
                style = value;
                value?.Apply(this);
            }
        }

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;

        public bool Focus()
        {
            IsFocused = true;
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            IsFocused = false;
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        protected virtual SizeRequest OnSizeRequest(double widthConstraint, double heightConstraint) => new SizeRequest(new Size(WidthRequest, HeightRequest));
    }

    public class View : VisualElement
    {
        public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Fill;
        public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
        public Thickness Margin { get; set; }
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }
}
