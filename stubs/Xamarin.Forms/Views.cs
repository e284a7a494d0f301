// Part of the stand-in for the Xamarin.Forms package (plain objects, no rendering): the views and their events.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms
{
    [ContentProperty("Text")]
    public class Label : View
    {
        /// <summary>
        /// Plain auto-properties in this stub, so setting one raises no PropertyChanged and cannot
        /// be data-bound, unlike Xamarin.Forms, where these are bindable properties.
        /// </summary>
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public LineBreakMode LineBreakMode { get; set; }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue)
        {
            OldTextValue = oldTextValue;
            NewTextValue = newTextValue;
        }

        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public class InputView : View
    {
        string text;

        public string Text
        {
            get => text;
            set
            {
                if (text == value)
                {
                    return;
                }
                var old = text;
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs(old, value));
            }
        }

        public string Placeholder { get; set; }
        public Color PlaceholderColor { get; set; }
        public Color TextColor { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public bool IsPassword { get; set; }
        public Keyboard Keyboard { get; set; } = Keyboard.Default;

        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Entry : InputView
    {
    }

    public class Editor : InputView
    {
    }

    public sealed class Keyboard
    {
        public static readonly Keyboard Default = new Keyboard(nameof(Default)), Text = new Keyboard(nameof(Text)),
            Numeric = new Keyboard(nameof(Numeric)), Email = new Keyboard(nameof(Email)), Telephone = new Keyboard(nameof(Telephone)),
            Url = new Keyboard(nameof(Url)), Chat = new Keyboard(nameof(Chat)), Plain = new Keyboard(nameof(Plain));

        readonly string name;

        Keyboard(string name) => this.name = name;

        public override string ToString() => name;
    }

    public class Button : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public Color BorderColor { get; set; }
        public double BorderWidth { get; set; }
        public int CornerRadius { get; set; }
        public FileImageSource Image { get; set; }

        public event EventHandler Clicked;

        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public abstract class ImageSource
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };

        /// <summary>
        /// This stub turns every non-null string into a file source, whereas Xamarin.Forms turns an
        /// absolute URI with a non-file scheme into a URI image source.
        /// </summary>
        public static implicit operator ImageSource(string file) => file == null ? null : FromFile(file);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }

        public override string ToString() => File;

        public static implicit operator FileImageSource(string file) => file == null ? null : new FileImageSource { File = file };
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
    }

    public class Picker : View
    {
        int selectedIndex = -1;

        public string Title { get; set; }
        public Color TextColor { get; set; }
        public IList<string> Items { get; } = new List<string>();

        public int SelectedIndex
        {
            get => selectedIndex;
            // This stub stores any value as given, while Xamarin.Forms clamps the index to the
            // range from -1 to the last item.
            set
            {
                if (selectedIndex == value)
                {
                    return;
                }
                selectedIndex = value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedIndexChanged;
    }

    public class ActivityIndicator : View
    {
        public Color Color { get; set; }
        public bool IsRunning { get; set; }
    }

    public class BoxView : View
    {
        public Color Color { get; set; }
    }

    public interface IGestureRecognizer
    {
    }

    public class TapGestureRecognizer : Element, IGestureRecognizer
    {
        public int NumberOfTapsRequired { get; set; } = 1;

        public event EventHandler Tapped;

        public void SendTapped(View sender) => Tapped?.Invoke(sender, EventArgs.Empty);
    }
}
