// Part of the phone stand-in (see Platform.cs): shows the current page as text, with a number on
// each control a user can type into or tap, and carries out typed lines as taps and typing.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class Screen
    {
        /// <summary>One numbered thing on the screen.</summary>
        class Control
        {
            public string Text;
            public bool Enabled = true;
            public Action Tap;
            public Action<string> Type;
            /// <summary>The view, or the list of a row, a tap goes to.</summary>
            public object Target;
        }

        /// <summary>An alert or action sheet waiting for the user.</summary>
        class Dialog
        {
            public string Text;
            public List<(string Label, Action Answer)> Buttons = new List<(string, Action)>();
        }

        readonly MainLoop loop;
        readonly Application app;
        readonly List<Dialog> dialogs = new List<Dialog>();
        List<Control> controls = new List<Control>();

        /// <summary>
        /// The views and lists tapped so far. A person taps one of them again only a moment after
        /// the last step ended, as an app may take no second tap at once (against double taps).
        /// </summary>
        readonly HashSet<object> tapped = new HashSet<object>();
        const int RetapPauseMs = 1500;
        long lastStep = Stopwatch.GetTimestamp();

        public Screen(MainLoop loop, Application app)
        {
            this.loop = loop;
            this.app = app;
            loop.Invoke(() =>
            {
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) =>
                {
                    var dialog = new Dialog { Text = $"ALERT {args.Title}: {args.Message}" };
                    if (args.Accept != null) dialog.Buttons.Add((args.Accept, () => args.SetResult(true)));
                    if (args.Cancel != null) dialog.Buttons.Add((args.Cancel, () => args.SetResult(false)));
                    dialogs.Add(dialog);
                });
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) =>
                {
                    var dialog = new Dialog { Text = $"CHOOSE {args.Title}" };
                    foreach (var button in new[] { args.Destruction }.Concat(args.Buttons).Concat(new[] { args.Cancel }).Where(b => b != null))
                    {
                        dialog.Buttons.Add((button, () => args.SetResult(button)));
                    }
                    dialogs.Add(dialog);
                });
                app.DescendantAdded += (s, e) => EnablePlatform();
                app.ModalPushed += (s, e) => { Under(e.Modal)?.SendDisappearing(); e.Modal.SendAppearing(); };
                app.ModalPopped += (s, e) => { e.Modal.SendDisappearing(); CurrentPage.SendAppearing(); };
                if (app.MainPage is NavigationPage navigationPage)
                {
                    navigationPage.Pushed += (s, e) => { Under(e.Page)?.SendDisappearing(); e.Page.SendAppearing(); };
                    navigationPage.Popped += (s, e) => { e.Page.SendDisappearing(); CurrentPage.SendAppearing(); };
                    navigationPage.PoppedToRoot += (s, e) =>
                    {
                        ((PoppedToRootEventArgs)e).PoppedPages.LastOrDefault()?.SendDisappearing();
                        CurrentPage.SendAppearing();
                    };
                }
                EnablePlatform();
                CurrentPage.SendAppearing();
            });
        }

        /// <summary>The page the user sees: the top modal page, else the navigation stack's top.</summary>
        public Page CurrentPage
        {
            get
            {
                var modals = app.MainPage.Navigation.ModalStack;
                if (modals.Count > 0) return modals[modals.Count - 1];
                return app.MainPage is NavigationPage navigationPage ? navigationPage.CurrentPage : app.MainPage;
            }
        }

        Page Under(Page page)
        {
            var stack = app.MainPage.Navigation.NavigationStack;
            int index = stack.ToList().IndexOf(page);
            if (index > 0) return stack[index - 1];
            return index < 0 ? (app.MainPage as NavigationPage)?.CurrentPage : null;
        }

        /// <summary>
        /// A platform marks each page as shown; alerts wait until the page is.
        /// </summary>
        void EnablePlatform()
        {
            foreach (var page in app.Descendants().OfType<Page>().Concat(app.MainPage.Navigation.ModalStack))
            {
                page.IsPlatformEnabled = true;
            }
        }

        /// <summary>
        /// Waits until the app has nothing left to do: no request is in flight, the main thread
        /// has taken up the last answer (or 5 s passed since it came) and is quiet, and every
        /// action it started has ended or waits for the user's answer to a dialog (at most
        /// timeoutMs).
        /// </summary>
        public void Settle(int timeoutMs = 30000)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeoutMs && !(HttpWatcher.InFlight == 0 && loop.IsIdle(150)
                && (loop.PendingOperations <= 0 || dialogs.Count > 0)
                && (loop.LastActivity > HttpWatcher.LastStop || HttpWatcher.Since(HttpWatcher.LastStop) > 5000)))
            {
                Thread.Sleep(20);
            }
            loop.Invoke(EnablePlatform);
            lastStep = Stopwatch.GetTimestamp();
        }

        /// <summary>Runs action on the phone's main thread, as the app's own code runs.</summary>
        public void Invoke(Action action) => loop.Invoke(action);

        /// <summary>The current page as text; numbers in brackets name the controls.</summary>
        public string Render()
        {
            return loop.Invoke(() =>
            {
                EnablePlatform();
                controls = new List<Control>();
                var lines = new List<string>();
                foreach (var dialog in dialogs)
                {
                    lines.Add(dialog.Text);
                    foreach (var (label, answer) in dialog.Buttons)
                    {
                        var d = dialog;
                        lines.Add(Add(new Control { Text = $"({label})", Tap = () => { dialogs.Remove(d); answer(); } }));
                    }
                }
                var page = CurrentPage;
                lines.Add($"=== {page.Title} ===");
                if (page is ContentPage contentPage && contentPage.Content != null)
                {
                    lines.AddRange(Walk(contentPage.Content, true));
                }
                return string.Join(Environment.NewLine, lines.Where(l => l.Trim().Length > 0));
            });
        }

        string Add(Control control)
        {
            controls.Add(control);
            return $"[{controls.Count}] {control.Text}{(control.Enabled ? "" : " [disabled]")}";
        }

        static bool IsEnabled(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is VisualElement v && !v.IsEnabled) return false;
            }
            return true;
        }

        static IEnumerable<TapGestureRecognizer> Taps(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>();

        static void SendTaps(View view)
        {
            foreach (var tap in Taps(view).ToList()) tap.SendTapped(view);
        }

        /// <summary>All texts inside a view, joined, for a control made of several labels.</summary>
        static string TextOf(Element element)
        {
            if (element is VisualElement v && !v.IsVisible) return "";
            if (element is Label label) return label.Text ?? label.FormattedText?.ToString() ?? "";
            if (element is Button button) return button.Text ?? "";
            return string.Join(" ", ((IElementController)element).LogicalChildren.Select(TextOf).Where(t => t.Length > 0));
        }

        IEnumerable<string> Walk(Element element, bool enabled)
        {
            if (element is VisualElement visual)
            {
                if (!visual.IsVisible) yield break;
                enabled = enabled && visual.IsEnabled;
            }
            switch (element)
            {
                case View view when !(view is ListView) && Taps(view).Any():
                    yield return Add(new Control { Text = TextOf(view), Enabled = enabled && IsEnabled(view), Tap = () => SendTaps(view), Target = view });
                    yield break;
                case Label label:
                    yield return label.Text ?? label.FormattedText?.ToString();
                    yield break;
                case Button button:
                    yield return Add(new Control { Text = $"({button.Text})", Enabled = enabled, Tap = () => ((IButtonController)button).SendClicked(), Target = button });
                    yield break;
                case Entry entry:
                    yield return Add(new Control
                    {
                        Text = $"{entry.Placeholder}: {(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "****" : entry.Text)}",
                        Enabled = enabled,
                        Type = text => { entry.Text = text; entry.SendCompleted(); }
                    });
                    yield break;
                case Editor editor:
                    yield return Add(new Control { Text = $"{editor.Placeholder}: {editor.Text}", Enabled = enabled, Type = text => { editor.Text = text; editor.SendCompleted(); } });
                    yield break;
                case Switch toggle:
                    yield return Add(new Control
                    {
                        Text = $"switch: {(toggle.IsToggled ? "on" : "off")}",
                        Enabled = enabled,
                        Tap = () => toggle.IsToggled = !toggle.IsToggled,
                        Type = text => toggle.IsToggled = text.Trim().ToLowerInvariant() == "on"
                    });
                    yield break;
                case Picker picker:
                    yield return Add(new Control
                    {
                        Text = $"{picker.Title} pick: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")} from [{string.Join(" | ", picker.Items)}]",
                        Enabled = enabled,
                        Type = text =>
                        {
                            int index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, text.Trim(), StringComparison.OrdinalIgnoreCase)));
                            if (index < 0) throw new ArgumentException($"no choice '{text}'");
                            picker.SelectedIndex = index;
                        }
                    });
                    yield break;
                case DatePicker datePicker:
                    yield return Add(new Control
                    {
                        Text = $"date: {datePicker.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)}",
                        Enabled = enabled,
                        Type = text => datePicker.Date = DateTime.ParseExact(text.Trim(), "MM/dd/yyyy", CultureInfo.InvariantCulture)
                    });
                    yield break;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning) yield return "(loading...)";
                    yield break;
                case WebView webView:
                    yield return "web: " + (webView.Source as UrlWebViewSource)?.Url;
                    yield break;
                case ListView list:
                    foreach (var line in Rows(list, enabled)) yield return line;
                    yield break;
            }
            var children = ((IElementController)element).LogicalChildren.ToList();
            bool horizontal = element is Grid || element is StackLayout stack && stack.Orientation == StackOrientation.Horizontal;
            var childLines = children.SelectMany(c => Walk(c, enabled)).Where(l => !string.IsNullOrWhiteSpace(l)).ToList();
            if (horizontal && childLines.Count > 1 && childLines.All(l => !l.StartsWith("[")))
            {
                yield return string.Join(" | ", childLines);
            }
            else
            {
                foreach (var line in childLines) yield return line;
            }
        }

        /// <summary>
        /// Each row as a tappable line made from the ItemTemplate with the item bound, followed by
        /// the controls inside it.
        /// </summary>
        IEnumerable<string> Rows(ListView list, bool enabled)
        {
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                int index = i;
                var inner = new List<string>();
                string text = cell is TextCell textCell ? $"{textCell.Text} {textCell.Detail}".Trim() : "";
                if (cell is ViewCell viewCell && viewCell.View != null)
                {
                    var number = controls.Count;
                    var row = new Control { Enabled = enabled, Tap = () => list.NotifyRowTapped(index, cell), Target = list };
                    controls.Add(row);
                    inner = Walk(viewCell.View, enabled).Where(l => !string.IsNullOrWhiteSpace(l)).ToList();
                    row.Text = "row: " + string.Join(" | ", inner.Where(l => !l.StartsWith("[")));
                    yield return $"[{number + 1}] {row.Text}";
                    foreach (var line in inner.Where(l => l.StartsWith("["))) yield return "    " + line;
                }
                else
                {
                    yield return Add(new Control { Text = "row: " + text, Enabled = enabled, Tap = () => list.NotifyRowTapped(index, cell), Target = list });
                }
            }
        }

        Control Find(int number)
        {
            if (number < 1 || number > controls.Count) throw new ArgumentException($"no control [{number}]");
            return controls[number - 1];
        }

        int Find(string text)
        {
            var index = controls.FindIndex(c => c.Text != null && c.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            if (index < 0) throw new ArgumentException($"no control showing '{text}'");
            return index + 1;
        }

        /// <summary>Taps control number (numbers as the last Render gave them).</summary>
        public void Tap(int number)
        {
            var target = Find(number).Target;
            if (target != null && !tapped.Add(target))
            {
                Thread.Sleep((int)Math.Max(0, RetapPauseMs - HttpWatcher.Since(lastStep)));
            }
            // What the app left for the thread pool (a due timer's callback, such as a button
            // taking taps again) runs first, as it would on a phone long before a finger lands.
            for (var watch = Stopwatch.StartNew(); ThreadPool.PendingWorkItemCount > 0 && watch.ElapsedMilliseconds < 5000;)
            {
                Thread.Sleep(10);
            }
            loop.Invoke(() =>
            {
                var control = Find(number);
                if (!control.Enabled || control.Tap == null) throw new InvalidOperationException($"[{number}] can't be tapped");
                control.Tap();
            });
            Settle();
        }

        public void Type(int number, string text)
        {
            loop.Invoke(() =>
            {
                var control = Find(number);
                if (!control.Enabled || control.Type == null) throw new InvalidOperationException($"[{number}] takes no typing");
                control.Type(text);
            });
            Settle();
        }

        /// <summary>
        /// Renders until a control whose text contains text shows (as a user waits for it, at
        /// most 5 s) and gives its number.
        /// </summary>
        int Await(string text)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                Render();
                try { return Find(text); }
                catch (ArgumentException) when (watch.ElapsedMilliseconds < 5000) { Thread.Sleep(100); }
            }
        }

        /// <summary>Taps the first control whose text contains text.</summary>
        public void Tap(string text)
        {
            Tap(Await(text));
        }

        /// <summary>Types into the first control whose text contains label.</summary>
        public void Type(string label, string text)
        {
            Type(Await(label), text);
        }

        /// <summary>The phone's back button: closes the top modal page, else pops a page.</summary>
        public void Back()
        {
            loop.Invoke(() =>
            {
                var navigation = app.MainPage.Navigation;
                if (navigation.ModalStack.Count > 0) navigation.PopModalAsync();
                else if (navigation.NavigationStack.Count > 1) navigation.PopAsync();
            });
            Settle();
        }

        /// <summary>Carries out one typed line: "N text", "tap N", "back". False for "quit".</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0) return true;
            if (line == "quit") return false;
            try
            {
                var parts = line.Split(' ', 2);
                if (line == "back") Back();
                else if (parts[0] == "tap" && parts.Length == 2) Tap(int.Parse(parts[1]));
                else if (int.TryParse(parts[0], out int number)) Type(number, parts.Length > 1 ? parts[1] : "");
                else Console.WriteLine("? type \"N text\", \"tap N\", \"back\" or \"quit\"");
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException || ex is FormatException)
            {
                Console.WriteLine("? " + ex.Message);
            }
            return true;
        }
    }
}
