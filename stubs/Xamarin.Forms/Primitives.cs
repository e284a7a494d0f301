// Part of the stand-in for the Xamarin.Forms package (plain objects, no rendering): values and enums.
using System;
using System.Globalization;
using System.Linq;

namespace System.Runtime.CompilerServices
{
    internal static class IsExternalInit
    {
    }
}

namespace Xamarin.Forms
{
    public enum TargetPlatform { Other, iOS, Android, WinPhone, Windows }

    public enum LayoutAlignment { Start, Center, End, Fill }

    [Flags]
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

    public enum TextAlignment { Start, Center, End }

    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }

    public enum StackOrientation { Vertical, Horizontal }

    public enum ScrollOrientation { Vertical, Horizontal, Both }

    public enum GridUnitType { Absolute, Star, Auto }

    public readonly record struct Color(double R, double G, double B, double A = 1)
    {
        public static readonly Color Transparent = new Color(0, 0, 0, 0), Black = FromHex("#000000"), White = FromHex("#ffffff"),
            Red = FromHex("#ff0000"), Green = FromHex("#008000"), Blue = FromHex("#0000ff"), Yellow = FromHex("#ffff00"),
            Orange = FromHex("#ffa500"), Gray = FromHex("#808080"), LightGray = FromHex("#d3d3d3"), Silver = FromHex("#c0c0c0");

        /// <summary>
        /// Lengths of 3 and 4 are doubled as in Xamarin.Forms, e.g. "#abc" becomes "aabbcc". Where
        /// Xamarin.Forms returns Color.Default for other lengths, this stub parses them anyway or
        /// lets uint.Parse throw.
        /// </summary>
        public static Color FromHex(string hex)
        {
            var h = hex.TrimStart('#');
            if (h.Length <= 4)
            {
                h = string.Concat(h.Select(c => new string(c, 2)));
            }
            var v = uint.Parse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture) | (h.Length == 6 ? 0xff000000 : 0);
            return new Color((v >> 16 & 255) / 255.0, (v >> 8 & 255) / 255.0, (v & 255) / 255.0, (v >> 24) / 255.0);
        }
    }

    public readonly record struct Thickness(double Left, double Top, double Right, double Bottom)
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        {
        }

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
    }

    public readonly record struct LayoutOptions(LayoutAlignment Alignment, bool Expands)
    {
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false),
            Center = new LayoutOptions(LayoutAlignment.Center, false), End = new LayoutOptions(LayoutAlignment.End, false),
            Fill = new LayoutOptions(LayoutAlignment.Fill, false), StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true),
            CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true), EndAndExpand = new LayoutOptions(LayoutAlignment.End, true),
            FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public readonly record struct GridLength(double Value, GridUnitType GridUnitType)
    {
        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto), Star = new GridLength(1, GridUnitType.Star);

        public GridLength(double value) : this(value, GridUnitType.Absolute)
        {
        }

        public static implicit operator GridLength(double value) => new GridLength(value);
    }

    public readonly record struct Size(double Width, double Height);

    public readonly record struct SizeRequest(Size Request, Size Minimum)
    {
        public SizeRequest(Size request) : this(request, request)
        {
        }
    }
}
