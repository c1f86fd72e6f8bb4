// Stand-in for the phone's platform: runs the app on its main thread, shows alerts, prints the top page as text
// and takes touches, a line each: tap NAME|TEXT, type NAME TEXT, check NAME, pick NAME INDEX, select NAME INDEX,
// item NAME INDEX, scan TEXT, offline, online.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.XamarinForms.Editors;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using ZXing.Net.Mobile.Forms;

namespace Xamarin.Forms.Platform
{
    public sealed class Phone : IPlatformServices
    {
        readonly MainThread mainThread = new MainThread();
        readonly TextWriter output;

        public Phone(TextWriter output)
        {
            this.output = output;
            Device.PlatformServices = this;
            Connectivity.NetworkAccess = NetworkAccess.Internet;
        }

        public List<string> Alerts { get; } = new List<string>();

        public void Start(Func<Application> createApp) => mainThread.RunUntilIdle(() => createApp());

        // Each line a touch; the screen is printed at the start and after each one.
        public void Run(TextReader input)
        {
            output.WriteLine(Screen());
            for (var line = input.ReadLine(); line != null; line = input.ReadLine())
                if (line.Trim() != "")
                {
                    Touch(line.Trim());
                    output.WriteLine(Screen());
                }
        }

        public void Touch(string line)
        {
            output.WriteLine("> " + line);
            mainThread.RunUntilIdle(() => Do(line.Split(new[] { ' ' }, 3)));
        }

        void IPlatformServices.BeginInvokeOnMainThread(Action action) => mainThread.Post(_ => action(), null);

        void IPlatformServices.DisplayAlert(string title, string message, string cancel)
        {
            Alerts.Add(message);
            output.WriteLine($"ALERT {title}: {message} [{cancel}]");
        }

        public Page TopPage => Application.Current.ModalStack.LastOrDefault() ?? Application.Current.MainPage;

        public T Find<T>(string name) where T : Element => Shown(TopPage).OfType<T>().FirstOrDefault(x => x.StyleId == name)
            ?? throw new InvalidOperationException($"No {typeof(T).Name} {name} on the screen.");

        void Do(string[] words)
        {
            switch (words[0])
            {
                case "tap":
                    var text = string.Join(" ", words.Skip(1));
                    var target = Shown(TopPage).OfType<View>().FirstOrDefault(x => x.StyleId == text || (x as Button)?.Text == text)
                        ?? throw new InvalidOperationException($"No {text} on the screen.");
                    if (target is Button button)
                        button.SendClicked();
                    else
                        target.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(target);
                    break;
                case "type":
                    Find<TextEditBase>(words[1]).Text = words.Length > 2 ? words[2] : "";
                    break;
                case "check":
                    var check = Find<CheckEdit>(words[1]);
                    check.IsChecked = check.IsChecked != true;
                    break;
                case "pick":
                    Find<ComboBoxEdit>(words[1]).SelectedIndex = int.Parse(words[2]);
                    break;
                case "select":
                    Find<ListView>(words[1]).SelectedItem = Find<ListView>(words[1]).Realized[int.Parse(words[2])].BindingContext;
                    break;
                case "item":
                    var item = Find<ItemsView>(words[1]).Realized[int.Parse(words[2])];
                    var (owner, tap) = Shown(item).OfType<View>()
                        .SelectMany(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Select(g => (v, g))).First();
                    tap.SendTapped(owner);
                    break;
                case "scan":
                    Shown(TopPage).OfType<ZXingScannerPage>().Single().Read(string.Join(" ", words.Skip(1)));
                    break;
                case "offline":
                    Connectivity.NetworkAccess = NetworkAccess.None;
                    break;
                case "online":
                    Connectivity.NetworkAccess = NetworkAccess.Internet;
                    break;
                default:
                    throw new InvalidOperationException("Unknown touch: " + words[0]);
            }
        }

        // What the screen shows: the flyout menu and the detail's current page, or the top page.
        static IEnumerable<Element> Shown(Element element, bool items = true)
        {
            if (element is FlyoutPage flyoutPage)
                return Shown(flyoutPage.Flyout, items).Concat(Shown(flyoutPage.Detail, items));
            if (element is NavigationPage navigationPage)
                return Shown(navigationPage.CurrentPage, items);
            if (element is VisualElement visual && !visual.IsVisible)
                return Enumerable.Empty<Element>();
            if (element is ItemsView && !items)
                return new[] { element };
            return new[] { element }.Concat(element.LogicalChildren.ToList().SelectMany(child => Shown(child, items)));
        }

        public string Screen()
        {
            var text = new StringBuilder();
            foreach (var element in Shown(TopPage, items: false))
            {
                if (element is Page page)
                    text.AppendLine($"== {page.Title ?? page.GetType().Name}");
                if (element is ItemsView list)
                {
                    text.AppendLine($"{list.StyleId}: {list.Realized.Count} items");
                    for (var i = 0; i < list.Realized.Count; i++)
                        text.AppendLine($"  [{i}] " + string.Join(" | ", Shown(list.Realized[i]).Select(Describe).Where(x => x != null)));
                }
                else
                {
                    var line = Describe(element);
                    if (line != null)
                        text.AppendLine(element.StyleId == null ? line : $"{line}  #{element.StyleId}");
                }
            }
            return text.ToString();
        }

        static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    return label.FormattedText?.ToString() ?? label.Text;
                case Button button:
                    return $"[{button.Text}]";
                case Image image when image.Source is UriImageSource:
                    return "image " + image.Source;
                case TextEditBase edit:
                    var text = edit is PasswordEdit ? new string('•', edit.Text?.Length ?? 0) : edit.Text;
                    return $"{edit.LabelText}: {text}" + Error(edit);
                case CheckEdit check:
                    return $"[{(check.IsChecked == true ? "x" : " ")}] {check.Label}";
                case ComboBoxEdit combo:
                    var selected = combo.SelectedIndex < 0 ? "-" : combo.Choices.ElementAt(combo.SelectedIndex);
                    return $"{combo.LabelText}: {selected} ({string.Join(" / ", combo.Choices)})" + Error(combo);
                case ZXingScannerPage scanner:
                    return "(camera) " + scanner.DefaultOverlayBottomText;
                default:
                    return null;
            }
        }

        static string Error(EditBase edit) => edit.HasError ? " ! " + edit.ErrorText : "";
    }
}
