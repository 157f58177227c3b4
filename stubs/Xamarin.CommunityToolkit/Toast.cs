// Stand-in for Xamarin.CommunityToolkit's toasts, which no registry serves.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    public class MessageOptions
    {
        public string Message { get; set; }
        public Color Foreground { get; set; }
    }

    public class ToastOptions
    {
        public MessageOptions MessageOptions { get; set; } = new MessageOptions();
        public Color BackgroundColor { get; set; }
        public Thickness CornerRadius { get; set; }
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(3);
        public bool IsRtl { get; set; }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class VisualElementExtensions
    {
        // The toasts on screen, in the order they came.
        internal static readonly List<string> Toasts = new List<string>();

        // Completes when the toast has been shown for its duration, as the toolkit's does.
        public static async Task DisplayToastAsync(this VisualElement visualElement, ToastOptions toastOptions)
        {
            var message = toastOptions.MessageOptions.Message;
            lock (Toasts) Toasts.Add(message);
            await Task.Delay(toastOptions.Duration);
            lock (Toasts) Toasts.Remove(message);
        }
    }
}
