// Stand-in for Xamarin.CommunityToolkit's Popup and its navigation extension, which no registry serves.
using System.Collections.Generic;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]

namespace Xamarin.CommunityToolkit.UI.Views
{
    [ContentProperty(nameof(Content))]
    public class Popup : VisualElement
    {
        // The popups on screen, the newest last; the device's screen draws them over the page.
        internal static readonly List<Popup> Shown = new List<Popup>();

        View content;
        public View Content { get => content; set { content = value; if (value != null) value.Parent = this; } }

        [TypeConverter(typeof(SizeTypeConverter))]
        public Size Size { get; set; }

        public bool IsLightDismissEnabled { get; set; } = true;

        public void Dismiss(object result) => Shown.Remove(this);
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigationExtensions
    {
        public static void ShowPopup(this INavigation navigation, UI.Views.Popup popup) => UI.Views.Popup.Shown.Add(popup);
    }
}
