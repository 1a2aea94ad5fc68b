// Stand-in for Xamarin.CommunityToolkit.UI.Views: Expander (a header that a tap toggles, and content visible only
// while expanded) and AvatarView. Tapping the header is its TapGestureRecognizer, added by the Expander.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    [ContentProperty("Content")]
    public partial class Expander : View
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null, propertyChanged: OnHeaderChanged);

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), null, propertyChanged: OnContentChanged);

        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((Expander)b).ShowContent());

        readonly TapGestureRecognizer headerTap = new TapGestureRecognizer();

        public Expander()
        {
            headerTap.Tapped += OnHeaderTapped;
        }

        public event EventHandler Tapped;

        public View Header
        {
            get { return (View)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public override IEnumerable<Element> LogicalChildren
        {
            get
            {
                if (Header != null)
                    yield return Header;
                if (Content != null)
                    yield return Content;
            }
        }

        void OnHeaderTapped(object sender, EventArgs e)
        {
            IsExpanded = !IsExpanded;
            Tapped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The content is shown or hidden at once through IsVisible, with no animation, whereas the
        /// toolkit's Expander animates the content's height as it expands or collapses.
        /// </summary>
        void ShowContent()
        {
            if (Content != null)
                Content.IsVisible = IsExpanded;
        }

        static void OnHeaderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var expander = (Expander)bindable;
            if (oldValue is View oldHeader)
            {
                oldHeader.GestureRecognizers.Remove(expander.headerTap);
                oldHeader.Parent = null;
            }
            if (newValue is View newHeader)
            {
                newHeader.GestureRecognizers.Add(expander.headerTap);
                newHeader.Parent = expander;
            }
        }

        static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var expander = (Expander)bindable;
            if (oldValue is View oldContent)
                oldContent.Parent = null;
            if (newValue is View newContent)
                newContent.Parent = expander;
            expander.ShowContent();
        }
    }

    public partial class AvatarView : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(AvatarView), null);

        public static readonly BindableProperty IsClippedToBoundsProperty =
            BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(AvatarView), false);

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool IsClippedToBounds
        {
            get { return (bool)GetValue(IsClippedToBoundsProperty); }
            set { SetValue(IsClippedToBoundsProperty, value); }
        }
    }
}
