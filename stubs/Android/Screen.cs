// The phone's screen, in place of the Android renderers: it shows the page on top as text, walking its visible
// views, shows the app's alerts, sends Appearing and Disappearing as pages come and go, and carries out taps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.OS;
using Syncfusion.ListView.XForms;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class Screen : IDisposable
    {
        /// <summary>
        /// One visible thing: its line on the screen, the texts and name a tap may give for it, and what a tap does.
        /// </summary>
        class Shown
        {
            public Element Element;
            public string Line;
            public List<string> Parts = new List<string>();
            public List<string> Keys = new List<string>();
            public Action Tap;
        }

        readonly Application app;
        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        List<Shown> shown = new List<Shown>();
        Dictionary<Element, string> names = new Dictionary<Element, string>();
        SfPullToRefresh pullable;
        Page current;
        Uri opened;

        public Screen(Application application)
        {
            app = application;
            var looper = (Looper)SynchronizationContext.Current;
            looper.AfterEach = Update;
            looper.Waiting = () => alerts.Count;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alerts.Add(alert));
            app.SendStart();
            Update();
        }

        public static Screen Current { get; internal set; }

        /// <summary>
        /// Sends Appearing and Disappearing when the page on top has changed, enabling it for alerts.
        /// </summary>
        public void Update()
        {
            var page = Top();
            if (page == current)
                return;
            current?.SendDisappearing();
            current = page;
            for (Element e = page; e != null; e = e.Parent)
                if (e is Page p)
                    p.IsPlatformEnabled = true;
            page.SendAppearing();
        }

        Page Top()
        {
            var modal = app.MainPage.Navigation.ModalStack;
            var page = modal.Count > 0 ? modal[modal.Count - 1] : app.MainPage;
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
                page = container.CurrentPage;
            return page;
        }

        public void Open(Uri uri)
        {
            opened = uri;
        }

        public string Render()
        {
            names = current.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Select(f => (Element: f.GetValue(current) as Element, f.Name)).Where(f => f.Element != null)
                .GroupBy(f => f.Element).ToDictionary(g => g.Key, g => g.First().Name);
            shown = new List<Shown>();
            pullable = null;
            Walk(current, null);
            var screen = new StringBuilder($"== {current.GetType().Name} ==\n");
            foreach (var thing in shown)
                screen.AppendLine(thing.Line);
            if (opened != null)
                screen.AppendLine(">> opened " + opened);
            opened = null;
            if (alerts.Count > 0)
            {
                // Only the oldest open alert is shown, and it is the first one answered, whereas
                // on Android each new dialog opens above the earlier ones.
                var alert = alerts[0];
                screen.AppendLine($"!! {alert.Title}: {alert.Message}" + (alert.Accept == null ? "" : $" [{alert.Accept}]") + $" [{alert.Cancel}]");
            }
            return screen.ToString();
        }

        void Walk(Element element, Shown item)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            names.TryGetValue(element, out var name);
            switch (element)
            {
                case Label label:
                    Show(item, label, label.Text, Tapper(label), label.Text);
                    return;
                case Button button:
                    var text = string.IsNullOrEmpty(button.Text) ? name : button.Text;
                    // Only Clicked is raised here, whereas a real button also raises Pressed and
                    // Released around it.
                    Show(item, button, $"({text})", () => ((IButtonController)button).SendClicked(), text, name);
                    return;
                case InputView input:
                    var value = string.IsNullOrEmpty(input.Text) ? $"<{input.Placeholder}>"
                        : input is Entry entry && entry.IsPassword ? new string('*', input.Text.Length) : input.Text;
                    Show(item, input, $"{name}: {value}", null, name);
                    return;
                case DatePicker picker:
                    Show(item, picker, $"{name}: {picker.Date:dd/MM/yyyy}", null, name);
                    return;
                case SfComboBox combo:
                    var choices = combo.DataSource?.Cast<object>().Select(combo.Show) ?? Enumerable.Empty<string>();
                    Show(item, combo, $"{name}: {combo.Text ?? "<>"} [{string.Join(" | ", choices)}]", null, name);
                    return;
                case Image image:
                    if (image.Source != null)
                    {
                        var source = Describe(image.Source);
                        Show(item, image, $"[image {source}]", Tapper(image), source, name);
                    }
                    return;
                case SfBusyIndicator busy:
                    if (busy.IsBusy)
                        Show(item, busy, $"~ {busy.Title} ~", null);
                    return;
                case ListView list:
                    // Selecting here only sets SelectedItem, which raises ItemSelected but never
                    // ItemTapped, whereas tapping a real ListView row raises both.
                    Items(list, list.ItemsSource, list.ItemTemplate, x => list.SelectedItem = x);
                    return;
                case SfListView list:
                    Items(list, list.ItemsSource, list.ItemTemplate, list.Tap);
                    return;
                case SfPullToRefresh pull:
                    pullable = pullable ?? pull;
                    break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, item);
        }

        void Show(Shown item, Element element, string line, Action tap, params string[] keys)
        {
            if (string.IsNullOrWhiteSpace(line))
                return;
            if (item == null)
                shown.Add(item = new Shown { Element = element, Line = line, Tap = tap });
            else
                item.Parts.Add(line);
            item.Keys.AddRange(keys.Where(k => !string.IsNullOrEmpty(k)));
        }

        /// <summary>
        /// Each item of a list, shown through the list's item template: one line of the texts its views show.
        /// </summary>
        void Items(Element list, IEnumerable source, DataTemplate template, Action<object> tap)
        {
            if (source == null || template == null)
                return;
            foreach (var x in source)
            {
                var content = (BindableObject)template.CreateContent();
                content.BindingContext = x;
                var item = new Shown { Element = list, Tap = () => tap(x) };
                Walk(content is ViewCell cell ? cell.View : (Element)content, item);
                // A row whose template shows no text is left out here, though a real list would
                // still draw it.
                if (item.Parts.Count == 0)
                    continue;
                item.Line = "- " + string.Join(" | ", item.Parts);
                item.Keys.Add(string.Join(" | ", item.Parts));
                shown.Add(item);
            }
        }

        static Action Tapper(View view)
        {
            var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            // Only the first TapGestureRecognizer fires, and NumberOfTapsRequired is ignored,
            // whereas Android fires every tap recognizer whose tap count matches.
            return tap == null ? (Action)null : () => tap.SendTapped(view);
        }

        /// <summary>
        /// An image as its file or address; a photo in memory is loaded, as a renderer does, and shown by its size.
        /// </summary>
        static string Describe(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case StreamImageSource stream:
                    // The photo stream is read synchronously on the calling thread, whereas an
                    // Android image renderer loads it asynchronously.
                    using (var photo = stream.Stream(CancellationToken.None).Result)
                    using (var copy = new MemoryStream())
                    {
                        photo.CopyTo(copy);
                        return $"photo, {copy.Length} bytes";
                    }
                default:
                    return source.ToString();
            }
        }

        /// <summary>
        /// Taps the open alert's button, else the first thing shown whose text or name is target; false when
        /// there is none.
        /// </summary>
        public bool Tap(string target)
        {
            if (alerts.Count > 0)
            {
                var alert = alerts[0];
                if (target != alert.Accept && target != alert.Cancel)
                    return false;
                alerts.RemoveAt(0);
                alert.SetResult(target == alert.Accept);
                return true;
            }
            var thing = shown.FirstOrDefault(t => t.Tap != null && t.Keys.Contains(target));
            thing?.Tap();
            return thing != null;
        }

        public bool Type(string name, string text)
        {
            if (!(Named(name) is InputView input))
                return false;
            input.Text = text;
            return true;
        }

        /// <summary>
        /// Picks a date (dd/MM/yyyy) in a date picker, or a shown item in a combo box.
        /// </summary>
        public bool Pick(string name, string value)
        {
            switch (Named(name))
            {
                case DatePicker picker:
                    if (!DateTime.TryParseExact(value, "dd/MM/yyyy", null, DateTimeStyles.None, out var date))
                        return false;
                    picker.Date = date;
                    return true;
                case SfComboBox combo:
                    var item = combo.DataSource?.Cast<object>().FirstOrDefault(x => combo.Show(x) == value);
                    if (item == null)
                        return false;
                    combo.SelectedItem = item;
                    return true;
                default:
                    return false;
            }
        }

        Element Named(string name) =>
            alerts.Count > 0 ? null : shown.FirstOrDefault(t => names.TryGetValue(t.Element, out var n) && n == name)?.Element;

        public bool Pull()
        {
            if (alerts.Count > 0 || pullable == null)
                return false;
            pullable.Pull();
            return true;
        }

        /// <summary>
        /// The phone's Back button: it cancels an open alert; false when the app has nothing to go back to and
        /// closes.
        /// </summary>
        public bool Back()
        {
            if (alerts.Count > 0)
                return Tap(alerts[0].Cancel);
            var modal = app.MainPage.Navigation.ModalStack;
            if (modal.Count > 0)
            {
                if (!modal[modal.Count - 1].SendBackButtonPressed())
                    app.MainPage.Navigation.PopModalAsync();
                return true;
            }
            return app.MainPage.SendBackButtonPressed();
        }

        public void Dispose()
        {
            if (Current == this)
                Current = null;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        }
    }
}
