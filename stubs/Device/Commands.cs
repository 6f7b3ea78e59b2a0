// Stands in for the phone's screen and touch: prints what is shown (each visible view: id, type, text or state;
// open dialogs with their buttons; notifications, alarms, toasts, pages handed to other apps) and carries out
// the user's commands on the app's main thread. The simulated holder takes tests from here as a user would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Navigation;
using Google.Android.Material.Tabs;
using Plugin.BLE;
using DalveVel.Core.Models;

namespace DalveVel.Device
{
    public sealed class Commands
    {
        public const string Help = "tap ID|TEXT, type ID TEXT, pick ID INDEX, back, dialog BUTTON, wait SECONDS, screen, reboot, holder, holder test low|high|peak|error CODE, quit";

        int _toastsSeen, _intentsSeen, _errorsSeen;

        /// <summary>A thing on the screen: its printed line and what a tap or a pick does to it.</summary>
        sealed class Shown
        {
            public string Id, Text, Line;
            public Action Tap;
            public Action<int> Pick;
            public View View;
        }

        /// <summary>BOOT_COMPLETED to the receivers, as the phone sends it when it has started.</summary>
        public void Boot()
        {
            Phone.Boot();
            Looper.MainLooper.WaitIdle();
        }

        /// <summary>Runs one command line and returns the screen after it (or what went wrong).</summary>
        public string Run(string line)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return Settle();
            var rest = line.Trim().Length > words[0].Length ? line.Trim().Substring(words[0].Length).Trim() : "";
            try
            {
                switch (words[0])
                {
                    case "tap":
                        OnMain(() =>
                        {
                            var target = Find(rest);
                            if (!target.View.Enabled)
                                throw new CommandException(rest + " is disabled");
                            target.Tap();
                        });
                        break;
                    case "type":
                        OnMain(() =>
                        {
                            var field = Find(words[1]).View as TextView ?? throw new CommandException(words[1] + " takes no text");
                            field.RequestFocus();
                            // A real keyboard inserts characters at the cursor and presses Done
                            // only when the user does. Here the whole text is replaced in one
                            // step, so any earlier text in the field is lost, and Done always
                            // follows.
                            field.Text = words.Length > 2 ? words[2] : "";
                            // The user closes the keyboard with its Done key.
                            field.OnEditorAction(ImeAction.Done);
                        });
                        break;
                    case "pick":
                        OnMain(() =>
                        {
                            var list = Find(words[1]);
                            (list.Pick ?? throw new CommandException(words[1] + " has no items"))(int.Parse(words[2], CultureInfo.InvariantCulture));
                        });
                        break;
                    case "back":
                        Phone.Back();
                        break;
                    case "dialog":
                        OnMain(() =>
                        {
                            var dialog = Phone.Dialogs.LastOrDefault(d => d.IsShowing) ?? throw new CommandException("no dialog is open");
                            var button = Walk(dialog.Window.DecorView, "").FirstOrDefault(s => s.View is Button && string.Equals(s.Text, rest, StringComparison.OrdinalIgnoreCase))
                                ?? throw new CommandException($"the dialog has no button \"{rest}\"");
                            button.Tap();
                        });
                        break;
                    case "wait":
                        Wait(double.Parse(rest, CultureInfo.InvariantCulture));
                        break;
                    case "holder":
                        return Holder(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)) + Settle();
                    case "screen":
                        break;
                    default:
                        return $"unknown command \"{words[0]}\"; commands: {Help}\n";
                }
            }
            catch (CommandException e)
            {
                return e.Message + "\n" + Settle();
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
            {
                return $"cannot do \"{line.Trim()}\": {e.Message}\n" + Settle();
            }
            catch (Exception e)
            {
                // On a phone the app would crash here.
                Console.Error.WriteLine($"[{line.Trim()}] " + e);
                return $"crash: {e.GetType().Name}: {e.Message}\n" + Settle();
            }
            return Settle();
        }

        /// <summary>
        /// The time passes: the phone waits in real time for at most a minute of it, then the alarms due within it
        /// go off (the clock moved on).
        /// </summary>
        static void Wait(double seconds)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            // Only the alarms move on with the skipped time. DateTime.Now and every other timer
            // stay on the real clock, unlike a phone where the time has really passed. For
            // example, wait 3600 sleeps 60 s of real time, then fires the alarms due within the
            // hour.
            Thread.Sleep(TimeSpan.FromSeconds(Math.Min(seconds, 60)));
            Phone.FireAlarmsUntil(until);
        }

        static string Holder(string[] words)
        {
            var holder = SimulatedHolder.Current;
            if (holder == null)
                return "no holder in range\n";
            if (words.Length == 1)
            {
                // The icon positions as the identify screen names them (TopLeftMask: topLeft, ...).
                var icons = Enum.GetNames(typeof(BluetoothDeviceFlags)).Where(n => n.EndsWith("Mask", StringComparison.Ordinal))
                    .Where(n => (holder.Icons & (int)Enum.Parse<BluetoothDeviceFlags>(n)) != 0)
                    .Select(n => char.ToLowerInvariant(n[0]) + n.Substring(1, n.Length - 5));
                return $"holder {holder.Name}: icons {string.Join(", ", icons)}; {holder.TestCount} test(s) stored\n";
            }
            var result = words[1] != "test" || words.Length < 3 ? null : words[2] switch
            {
                "low" => SimulatedHolder.Low,
                "high" => SimulatedHolder.High,
                "peak" => SimulatedHolder.Peak,
                "error" when words.Length > 3 && byte.TryParse(words[3], out var code) && code < 0x80 => code,
                _ => (byte?)null,
            };
            if (result == null)
                return "holder test low|high|peak|error CODE (CODE below 128)\n";
            holder.TakeTest(result.Value);
            return $"test taken on the holder ({string.Join(" ", words.Skip(2))}); {holder.TestCount} test(s) stored\n";
        }

        /// <summary>Waits until the app is quiet (main thread idle, nothing busy, the screen unchanged) and prints the screen.</summary>
        public string Settle(double maxSeconds = 30)
        {
            var end = DateTime.UtcNow.AddSeconds(maxSeconds);
            string last = null;
            var stableSince = DateTime.UtcNow;
            while (true)
            {
                Looper.MainLooper.WaitIdle(1000);
                string screen = null;
                var busy = false;
                OnMain(() =>
                {
                    screen = Render(false);
                    busy = Phone.Dialogs.Any(d => d is ProgressDialog && d.IsShowing)
                        || Phone.TopActivity?.GetType().GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher) == true;
                });
                if (screen != last)
                {
                    last = screen;
                    stableSince = DateTime.UtcNow;
                }
                else if (!busy && DateTime.UtcNow - stableSince > TimeSpan.FromMilliseconds(600) || DateTime.UtcNow > end)
                    break;
                Thread.Sleep(100);
            }
            string text = null;
            OnMain(() => text = Render(true));
            return text;
        }

        static void OnMain(Action action) => Looper.MainLooper.Invoke(action);

        Shown Find(string target)
        {
            var dialog = Phone.Dialogs.LastOrDefault(d => d.IsShowing);
            var shown = dialog != null ? Walk(dialog.Window.DecorView, "").ToList() : Walk(Phone.TopActivity?.Window.DecorView, "").ToList();
            return shown.FirstOrDefault(s => s.Id == target)
                ?? shown.FirstOrDefault(s => string.Equals(s.Text, target, StringComparison.OrdinalIgnoreCase))
                ?? throw new CommandException($"nothing called \"{target}\" on the screen");
        }

        string Render(bool newEvents)
        {
            var screen = new StringBuilder();
            var top = Phone.TopActivity;
            screen.AppendLine($"== {top?.GetType().Name ?? "(home screen)"}");
            foreach (var shown in Walk(top?.Window.DecorView, "  ").Where(s => s.Line != null))
                screen.AppendLine(shown.Line);
            foreach (var dialog in Phone.Dialogs.Where(d => d.IsShowing))
            {
                screen.AppendLine("== dialog" + (dialog is AlertDialog ? "" : " " + dialog.GetType().Name));
                foreach (var shown in Walk(dialog.Window.DecorView, "  ").Where(s => s.Line != null))
                    screen.AppendLine(shown.Line);
            }
            foreach (var notification in Phone.Notifications)
                screen.AppendLine($"notification {notification.Key}: {notification.Value.Title} | {notification.Value.Text}");
            foreach (var alarm in Phone.Alarms.OrderBy(a => a.Due))
                screen.AppendLine($"alarm {alarm.Due:yyyy-MM-dd HH:mm} {alarm.Operation.Intent.Component?.Name ?? alarm.Operation.Intent.Action}");
            if (!newEvents)
                return screen.ToString();
            var toasts = Phone.Toasts;
            foreach (var toast in toasts.Skip(_toastsSeen))
                screen.AppendLine("toast: " + toast);
            _toastsSeen = toasts.Count;
            var intents = Phone.ExternalIntents;
            foreach (var intent in intents.Skip(_intentsSeen))
                screen.AppendLine($"opened outside the app: {intent.Action} {intent.Data}");
            _intentsSeen = intents.Count;
            List<Exception> errors;
            lock (Looper.UnhandledErrors)
                errors = Looper.UnhandledErrors.ToList();
            foreach (var error in errors.Skip(_errorsSeen))
                screen.AppendLine($"crash: {error.GetType().Name}: {error.Message}");
            _errorsSeen = errors.Count;
            return screen.ToString();
        }

        static string IdName(View view) => view.Id > 0 && ResourceTable.Current.EntryType(view.Id) == "id" ? ResourceTable.Current.EntryName(view.Id) : null;

        static string Quote(string text) => "\"" + (text ?? "").Replace("\n", "\\n") + "\"";

        /// <summary>The visible views under view, in tree order, with the ones worth showing as lines.</summary>
        static IEnumerable<Shown> Walk(View view, string indent)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                yield break;
            var id = IdName(view);
            // The accessibility tree shows a view's content description.
            var described = !string.IsNullOrEmpty(view.ContentDescription);
            var state = (described ? $" (desc {Quote(view.ContentDescription)})" : "") + (view.Enabled ? "" : " [disabled]");
            Shown Line(string kind, string text, string more = "") => new Shown
            {
                Id = id, Text = text, View = view, Tap = () => Touch(view),
                Line = $"{indent}{(id == null ? "" : id + ": ")}{kind}{(text == null ? "" : " " + Quote(text))}{more}{state}",
            };
            switch (view)
            {
                case CompoundButton check:
                    yield return Line(view.GetType().Name, check.Text, check.Checked ? " [on]" : " [off]");
                    break;
                case EditText field:
                    yield return Line("EditText", field.Text, string.IsNullOrEmpty(field.Hint) ? "" : $" (hint {Quote(field.Hint)})");
                    break;
                case TextView label:
                    if (id != null || described || !string.IsNullOrEmpty(label.Text))
                        yield return Line(view is Button ? "Button" : "Text", label.Text);
                    break;
                case ProgressBar progress:
                    yield return Line("Progress", null, progress.Indeterminate ? " [busy]" : $" {progress.Progress}/{progress.Max}");
                    break;
                case WebView web:
                    yield return Line("WebPage", web.Url);
                    break;
                case Toolbar toolbar:
                    var bar = Line("Toolbar", string.IsNullOrWhiteSpace(toolbar.Title) ? null : toolbar.Title);
                    // A tap anywhere on the toolbar runs its navigation click. On Android only the
                    // navigation icon does that, and the title takes no tap.
                    bar.Tap = () => toolbar.PerformNavigationClick();
                    yield return bar;
                    break;
                case TabLayout tabs:
                    var names = Enumerable.Range(0, tabs.TabCount).Select(i => tabs.GetTabAt(i)).Select(t => t.IsSelected ? $"[{t.Text}]" : t.Text);
                    var tabLine = Line("Tabs", null, " " + string.Join(" | ", names));
                    tabLine.Pick = i => tabs.GetTabAt(i).Select();
                    yield return tabLine;
                    break;
                case NavigationView menu:
                    if ((menu.Parent as DrawerLayout)?.IsOpen == false)
                        yield break;
                    var menuLine = Line("Menu", null);
                    menuLine.Pick = i => Select(menu, menu.Menu.GetItem(i));
                    yield return menuLine;
                    for (var i = 0; i < menu.Menu.Size(); i++)
                    {
                        var item = menu.Menu.GetItem(i);
                        yield return new Shown
                        {
                            Text = item.TitleFormatted?.ToString(), View = view, Tap = () => Select(menu, item),
                            Line = $"{indent}  [{i}] {Quote(item.TitleFormatted?.ToString())}{(item.IsEnabled ? "" : " [disabled]")}",
                        };
                    }
                    yield break;
                case RecyclerView list:
                    var listLine = Line("List", null, $" ({list.GetAdapter()?.ItemCount ?? 0} items)");
                    // Only items with a bound view holder can be picked. For any other position
                    // First throws, and the command reports a crash. On Android the user could
                    // scroll that item into view instead.
                    listLine.Pick = i => list.ViewHolders.First(h => h.AdapterPosition == i).ItemView.PerformClick();
                    yield return listLine;
                    foreach (var holder in list.ViewHolders.OrderBy(h => h.AdapterPosition))
                        foreach (var shown in Walk(holder.ItemView, $"{indent}  [{holder.AdapterPosition}] "))
                            yield return shown;
                    yield break;
                case ImageView _:
                case SkiaSharp.Views.Android.SKCanvasView _:
                    if (id != null || described)
                        yield return Line(view.GetType().Name, null);
                    break;
                case ViewGroup _:
                    // A group that takes taps is a row the user can touch.
                    if (id != null && view.HasOnClickListeners)
                        yield return Line("Row", null);
                    else if (described)
                        yield return Line(view.GetType().Name, null);
                    else if (id != null)
                        yield return new Shown { Id = id, View = view, Tap = () => Touch(view) };
                    break;
                default:
                    if (id != null || described)
                        yield return Line(view.GetType().Name, null);
                    break;
            }
            if (view is ViewGroup group)
                foreach (var child in group.Children.ToList())
                    foreach (var shown in Walk(child, indent))
                        yield return shown;
        }

        /// <summary>
        /// A touch goes to the view, or where it takes no clicks (no click handler, not a button or a field), to its
        /// nearest ancestor that does, as on Android.
        /// </summary>
        static void Touch(View view)
        {
            var target = view;
            // Only a click listener, a Button or an EditText counts as taking clicks here. On
            // Android a view marked clickable keeps the touch even without a listener, so its
            // parent gets nothing.
            while (target != null && !(target.HasOnClickListeners || target is Button || target is EditText))
                target = target.Parent;
            (target ?? view).PerformClick();
        }

        /// <summary>
        /// A tap on a menu item: Android hands the listener the tapped item itself, which matters where two items
        /// share an id (the stand-in's PerformItemSelected looks the item up by id).
        /// </summary>
        static void Select(NavigationView menu, IMenuItem item)
        {
            var listener = typeof(NavigationView).GetField(nameof(NavigationView.NavigationItemSelected), BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(menu)
                as EventHandler<NavigationView.NavigationItemSelectedEventArgs>;
            if (item.IsEnabled)
                listener?.Invoke(menu, new NavigationView.NavigationItemSelectedEventArgs(item));
        }

        sealed class CommandException : Exception
        {
            public CommandException(string message) : base(message) { }
        }
    }
}
