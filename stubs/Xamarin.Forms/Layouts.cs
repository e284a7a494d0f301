// Part of the stand-in for the Xamarin.Forms package (plain objects, no rendering): layouts keep their children, nothing is measured.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms
{
    public class ElementCollection<T> : Collection<T> where T : Element
    {
        readonly Element owner;

        public ElementCollection(Element owner) => this.owner = owner;

        protected override void InsertItem(int index, T item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            item.Parent = owner;
            base.SetItem(index, item);
        }
    }

    public abstract class Layout : View
    {
        public Thickness Padding { get; set; }
    }

    [ContentProperty("Children")]
    public class Layout<T> : Layout where T : View
    {
        public Layout() => Children = new ElementCollection<T>(this);

        public IList<T> Children { get; protected set; }
        public override IEnumerable<Element> LogicalChildren => Children;
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        View content;

        public View Content { get => content; set => content = Adopt(value); }
        public override IEnumerable<Element> LogicalChildren => Of(content);
    }

    public class Frame : ContentView
    {
        public Color OutlineColor { get; set; }
        public bool HasShadow { get; set; } = true;
    }

    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        View content;

        public View Content { get => content; set => content = Adopt(value); }
        public ScrollOrientation Orientation { get; set; }
        public override IEnumerable<Element> LogicalChildren => Of(content);
    }

    public class StackLayout : Layout<View>
    {
        public StackOrientation Orientation { get; set; }
        public double Spacing { get; set; } = 6;
    }

    public class AbsoluteLayout : Layout<View>
    {
    }

    public class Grid : Layout<View>
    {
        public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public class RelativeLayout : Layout<View>
    {
        public RelativeLayout() => base.Children = Children = new RelativeElements(this);

        public new RelativeElements Children { get; }

        public class RelativeElements : ElementCollection<View>
        {
            public RelativeElements(Element owner) : base(owner)
            {
            }

            /// <summary>
            /// The four constraints are ignored and the view is only appended; Xamarin.Forms keeps
            /// them and uses them to size and place the view.
            /// </summary>
            public void Add(View view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null) => base.Add(view);
        }
    }

    public sealed class Constraint
    {
        Constraint()
        {
        }

        /// <summary>
        /// The measure function is never stored or called, unlike Xamarin.Forms, which evaluates it
        /// against the parent during layout.
        /// </summary>
        public static Constraint RelativeToParent(Func<RelativeLayout, double> measure) => new Constraint();
    }
}
