// The terminal's screen (part of the device stand-in): prints what is in front (a Forms page with its popup,
// alerts and toasts, or another app's screen) and takes the operator's commands, from the console or from tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android.Host
{
    // An activity that draws itself as text and takes its own commands (the terminal's apps, the settings).
    public interface IConsoleActivity
    {
        string Render();
        void Command(string verb, string argument);
    }

    public static class Screen
    {
        internal static readonly List<AlertArguments> Alerts = new List<AlertArguments>();
        static readonly List<string> notices = new List<string>();

        // A line the system shows at the foot of the screen (the printer says where it wrote its page).
        public static void Notice(string line) { lock (notices) { notices.Add(line); if (notices.Count > 3) notices.RemoveAt(0); } }

        public static string Text => Looper.Invoke(Render);

        static string Render()
        {
            var sb = new StringBuilder();
            var top = Os.Top;
            if (top == null) sb.AppendLine("[home] launcher: `launch` opens the app");
            else if (top is IConsoleActivity console) sb.AppendLine($"[{top.PackageName}]").AppendLine(console.Render());
            else if (top is FormsAppCompatActivity forms && CurrentPage(forms) is Page page)
            {
                sb.AppendLine($"[{top.PackageName}] {page.GetType().Name}");
                Draw(sb, page, Names(page), "  ");
                foreach (var popup in Popup.Shown.ToList())
                {
                    sb.AppendLine($"  popup {popup.GetType().Name}:");
                    Draw(sb, popup.Content, Names(popup), "    ");
                }
            }
            foreach (var alert in Alerts)
                sb.AppendLine($"  alert: {alert.Title}: {alert.Message}" + (alert.Accept != null ? $" <{alert.Accept}>" : "") + $" <{alert.Cancel}>");
            lock (VisualElementExtensions.Toasts)
                foreach (var toast in VisualElementExtensions.Toasts) sb.AppendLine($"  toast: {toast}");
            lock (notices)
                foreach (var notice in notices) sb.AppendLine($"  {notice}");
            return sb.ToString().TrimEnd();
        }

        static Page CurrentPage(FormsAppCompatActivity activity) => activity.Application?.MainPage is NavigationPage navigation ? navigation.CurrentPage : activity.Application?.MainPage;

        // The x:Name of each named element: the fields XAML generates in the page or popup.
        static Dictionary<object, string> Names(object root)
        {
            var names = new Dictionary<object, string>();
            foreach (var field in root.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(root) is object element) names[element] = field.Name;
            return names;
        }

        static IEnumerable<Element> Children(Element element) => element is Popup popup ? new[] { popup.Content } : ((IElementController)element).LogicalChildren;

        static void Draw(StringBuilder sb, Element element, Dictionary<object, string> names, string indent)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            names.TryGetValue(element, out var name);
            switch (element)
            {
                case Label label:
                    if (name != null || !string.IsNullOrEmpty(label.Text))
                        sb.AppendLine($"{indent}{name ?? "label"}: {label.Text}" + (label.GestureRecognizers.Count > 0 ? " (tap)" : ""));
                    return;
                case Entry entry:
                    sb.AppendLine($"{indent}{name ?? "entry"}: [{(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}]"
                        + (string.IsNullOrEmpty(entry.Text) ? $" ({entry.Placeholder})" : "") + (entry.IsReadOnly ? " read-only" : ""));
                    return;
                case Button button:
                    sb.AppendLine($"{indent}{name ?? "button"}: <{button.Text}>" + (button.IsEnabled ? "" : " disabled"));
                    return;
                case ImageButton imageButton:
                    sb.AppendLine($"{indent}{name ?? "image button"}: <{Source(imageButton.Source)}>");
                    return;
                case Picker picker:
                    sb.AppendLine($"{indent}{name ?? "picker"}: " + string.Join(" ", picker.Items.Select((item, i) => i == picker.SelectedIndex ? $"[{i}:{item}]" : $"{i}:{item}")));
                    return;
                case ListView list:
                    var rows = Rows(list);
                    sb.AppendLine($"{indent}{name ?? "list"}: {rows.Count} rows");
                    for (int i = 0; i < rows.Count; i++)
                        sb.AppendLine($"{indent}  row {i}: " + string.Join(" | ", Texts(rows[i])));
                    return;
            }
            foreach (var child in Children(element)) Draw(sb, child, names, indent);
        }

        static string Source(ImageSource source) => source is FileImageSource file ? file.File : source?.ToString();

        static List<ViewCell> Rows(ListView list)
        {
            var rows = new List<ViewCell>();
            if (list.ItemsSource != null)
                foreach (var item in list.ItemsSource)
                {
                    // New cells are made from ItemTemplate on every call, so `row` and `menu` act
                    // on cells created just then rather than ones Xamarin.Forms would keep from
                    // drawing the list.
                    var cell = (ViewCell)list.ItemTemplate.CreateContent();
                    cell.BindingContext = item;
                    cell.Parent = list;
                    rows.Add(cell);
                }
            return rows;
        }

        static IEnumerable<string> Texts(Element element)
        {
            if (element is ViewCell cell) return Texts(cell.View);
            if (element is Label label) return string.IsNullOrEmpty(label.Text) ? Enumerable.Empty<string>() : new[] { label.Text };
            return ((IElementController)element).LogicalChildren.SelectMany(Texts);
        }

        // Every visible element of what is in front: the popup's when one shows (it is modal), else the page's.
        static IEnumerable<(Element element, string name)> Elements()
        {
            if (Os.Top is not FormsAppCompatActivity forms) return Enumerable.Empty<(Element, string)>();
            object root = Popup.Shown.LastOrDefault() ?? (object)CurrentPage(forms);
            var names = Names(root);
            IEnumerable<Element> Walk(Element e) => e is VisualElement v && !v.IsVisible ? Enumerable.Empty<Element>() : new[] { e }.Concat(Children(e).SelectMany(Walk));
            return Walk(root as Element).Select(e => (e, names.TryGetValue(e, out var n) ? n : null));
        }

        static T Find<T>(string key) where T : Element => Elements().Where(x => x.element is T).FirstOrDefault(x => x.name == key
            || (x.element as Label)?.Text == key || (x.element as Button)?.Text == key || (x.element is ImageButton ib && Source(ib.Source) == key)).element as T;

        static T First<T>() => Elements().Select(x => x.element).OfType<T>().FirstOrDefault();

        // Runs one command; returns false when the device is powered off.
        public static bool Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            var verb = parts[0];
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (verb)
            {
                case "": return true;
                case "quit": return false;
                case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(argument))); return true;
                case "home": Os.Home(); return true;
                case "backkey": Os.BackKey(); return true;
                case "network": Os.NetworkOn = argument == "on"; return true;
                case "launch": Looper.Invoke(() => Os.AppContext.StartActivity(Os.LaunchIntent(Os.AppContext.PackageName).AddFlags(Content.ActivityFlags.NewTask | Content.ActivityFlags.ReorderToFront))); return true;
            }
            Looper.Invoke(() => Command(verb, argument));
            return true;
        }

        static void Command(string verb, string argument)
        {
            if (Os.Top is IConsoleActivity console) { console.Command(verb, argument); return; }
            var args = argument.Split(' ', 2);
            switch (verb)
            {
                case "type" when Find<Entry>(args[0]) is Entry entry && !entry.IsReadOnly:
                    var text = args.Length > 1 ? args[1] : "";
                    entry.Text = entry.MaxLength >= 0 && text.Length > entry.MaxLength ? text.Substring(0, entry.MaxLength) : text;
                    break;
                case "enter" when Find<Entry>(argument) is Entry entry:
                    ((IEntryController)entry).SendCompleted();
                    break;
                case "tap":
                    Tap(argument);
                    break;
                case "pick" when Find<Picker>(args[0]) is Picker picker:
                    picker.SelectedIndex = int.Parse(args[1]);
                    break;
                case "row" when First<ListView>() is ListView list:
                    list.NotifyRowTapped(int.Parse(argument), Rows(list)[int.Parse(argument)]);
                    break;
                case "menu" when First<ListView>() is ListView list:
                    var item = Rows(list)[int.Parse(args[0])].ContextActions.FirstOrDefault(m => m.Text == args[1]);
                    ((IMenuItemController)item)?.Activate();
                    break;
                case "back" when Os.Top is FormsAppCompatActivity forms && forms.Application.MainPage is NavigationPage navigation
                        && navigation.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasNavigationBar(navigation.CurrentPage):
                    navigation.PopAsync();
                    break;
            }
        }

        static void Tap(string key)
        {
            var alert = Alerts.FirstOrDefault(a => a.Accept == key || a.Cancel == key);
            if (alert != null) { Alerts.Remove(alert); alert.SetResult(alert.Accept == key); return; }
            if (Alerts.Count > 0) return;
            var target = Find<View>(key);
            switch (target)
            {
                case Button button when button.IsEnabled: ((IButtonController)button).SendClicked(); break;
                case ImageButton imageButton when imageButton.IsEnabled: imageButton.SendClicked(); break;
                case View view when view.IsEnabled:
                    // A single tap fires every TapGestureRecognizer here, whatever its
                    // NumberOfTapsRequired.
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>()) tap.SendTapped(view);
                    break;
            }
        }

        // The console: prints the screen whenever it changes and runs the commands it reads, until `quit`.
        public static void Run(TextReader input, TextWriter output)
        {
            string shown = null;
            using var timer = new Timer(_ =>
            {
                var now = Text;
                if (now != shown) { shown = now; output.WriteLine("\n" + now); }
            }, null, 0, 200);
            string line;
            while ((line = input.ReadLine()) != null && Execute(line)) { }
        }

        // Waits until the screen shows the text; returns the screen.
        public static string WaitFor(string text, double seconds = 15)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            string now;
            while (!(now = Text).Contains(text) && DateTime.Now < until) Thread.Sleep(100);
            return now;
        }
    }

    // Android's Wi-Fi settings screen: the switch that Connectivity reads.
    [App.Activity(Name = "com.android.settings.wifi.WifiSettings")]
    [App.IntentFilter(new[] { Provider.Settings.ActionWifiSettings })]
    class WifiSettingsActivity : App.Activity, IConsoleActivity
    {
        public string Render() => $"Wi-Fi settings: the network is {(Os.NetworkOn ? "on" : "off")}. `network on|off`, `backkey` to go back";
        // Every verb is ignored: the switch changes only through the screen's `network` command,
        // not from this page as on Android's own Wi-Fi settings.
        public void Command(string verb, string argument) { }
    }
}
