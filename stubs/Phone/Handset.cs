// Stand-in for the Android/iOS platform project and the phone's devices: the command layer
// (starts the app, shows the top page as text, plays a person's actions).
using SupervisionMobile;
using Xamarin.Forms;

namespace Phone
{
    public class Handset
    {
        readonly bool ios;
        readonly string location;

        public Handset(bool ios = false, string location = null)
        {
            this.ios = ios;
            this.location = location;
        }

        // Every line printed since the last command (or since Start).
        public List<string> Output { get; } = new List<string>();

        public bool Quit { get; private set; }

        // Also gets each line as it is printed.
        public Action<string> Echo { get; set; }

        public Page Top
        {
            get
            {
                Page main = Application.Current?.MainPage;
                return main != null && main.Navigation.ModalStack.Count > 0 ? main.Navigation.ModalStack.Last() : main;
            }
        }

        public string Start()
        {
            Output.Clear();
            Quit = false;
            Device.OS = ios ? TargetPlatform.iOS : TargetPlatform.Android;
            DeviceOutput.Sink = Print;
            Devices.Register(location);
            Run(() => new App().SendStart());
            return Screen();
        }

        // Runs one command line; answers the lines printed meanwhile, then the screen.
        public string Do(string command)
        {
            Output.Clear();
            Run(async () => await Execute(command.Trim()));
            lock (Output)
            {
                return string.Join("\n", Output.Append(Screen()));
            }
        }

        public string Screen()
        {
            var lines = new List<string> { "== " + Top?.GetType().Name };
            Walk(Top, new List<Element>(), (e, up) => Describe(e, lines));
            return string.Join("\n", lines);
        }

        void Print(string line)
        {
            lock (Output)
            {
                Output.Add(line);
            }
            Echo?.Invoke(line);
        }

        void Run(Action action)
        {
            try
            {
                MainLoop.Run(action);
            }
            catch (Exception ex)
            {
                Print("ERROR " + ex.Message);
            }
        }

        async Task Execute(string command)
        {
            string[] words = command.Split(' ', 3);
            string verb = words[0];
            string name = words.Length > 1 ? words[1] : "";
            string text = words.Length > 2 ? words[2] : "";
            Element e = verb == "type" || verb == "pick" ? Find((x, up) => x.StyleId == name) ?? throw new InvalidOperationException("nothing named " + name) : null;
            if (verb == "tap")
            {
                Tap(command.Substring(3).Trim());
            }
            else if (verb == "type" && e is InputView input)
            {
                // Text is set even when the field is disabled, unlike on a phone, where a disabled
                // field takes no typing.
                input.Focus();
                input.Text = text;
                input.Unfocus();
            }
            else if (verb == "pick" && e is Picker picker && picker.Items.Contains(text))
            {
                picker.SelectedIndex = picker.Items.IndexOf(text);
                picker.Unfocus();
            }
            else if (command == "back")
            {
                // An iPhone has no hardware back button: the iOS platform project never calls CallHardwareBackPressed.
                if (ios)
                {
                    return;
                }
                // As the Android platform project's OnBackPressed does.
                if (await App.CallHardwareBackPressed() == false)
                {
                    return;
                }
                // DoBack notes the top pages that ExitIfLastPage then reads: quit on an empty stack or
                // on Login above any page but WelcomePage, else pop the top page.
                if (App.DoBack)
                {
                    if (App.ExitIfLastPage)
                    {
                        Stop();
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }
                }
            }
            else if (command == "quit")
            {
                Stop();
            }
            else
            {
                throw new InvalidOperationException(e == null ? "unknown command " + command : "cannot " + command);
            }
        }

        void Stop()
        {
            Quit = true;
            Print("QUIT");
        }

        // A tap lands on the first visible match that takes taps itself or through an enclosing view.
        void Tap(string target)
        {
            View hit = null;
            bool seen = false;
            Find((e, up) =>
            {
                string text = e is Button b ? b.Text : e is Label l ? l.Text : null;
                if (e.StyleId != target && text?.Trim() != target)
                {
                    return false;
                }
                seen = true;
                hit = up.Append(e).Reverse().OfType<View>().FirstOrDefault(v => v is Button || v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
                return hit != null;
            });
            if (hit == null)
            {
                throw new InvalidOperationException(seen ? target + " takes no tap" : "nothing named " + target);
            }
            // No IsEnabled check is made: a disabled button or tappable view still takes the tap
            // here, unlike on a phone, where a disabled control ignores touches.
            if (hit is Button button)
            {
                button.SendClicked();
            }
            else
            {
                // Fires the first TapGestureRecognizer once, whatever its NumberOfTapsRequired,
                // unlike on a phone, where a recognizer that needs two taps waits for a second
                // tap.
                hit.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(hit);
            }
        }

        Element Find(Func<Element, List<Element>, bool> match)
        {
            Element found = null;
            Walk(Top, new List<Element>(), (e, up) => found ??= match(e, up) ? e : null);
            return found;
        }

        // Visits the visible elements below root in tree order, with the chain of their ancestors.
        static void Walk(Element root, List<Element> up, Action<Element, List<Element>> visit)
        {
            if (root == null)
            {
                return;
            }
            up.Add(root);
            foreach (Element child in root.LogicalChildren.ToList())
            {
                if (!(child is VisualElement ve) || ve.IsVisible)
                {
                    visit(child, up);
                    Walk(child, up, visit);
                }
            }
            up.RemoveAt(up.Count - 1);
        }

        static void Describe(Element e, List<string> lines)
        {
            (string kind, string value) = e switch
            {
                Label x => ("Label", x.Text),
                Entry x => ("Entry", (x.IsPassword && !string.IsNullOrEmpty(x.Text) ? "***" : x.Text)
                    + (string.IsNullOrEmpty(x.Placeholder) ? "" : " (placeholder " + x.Placeholder + ")")),
                Editor x => ("Editor", x.Text),
                Button x => ("Button", x.Text),
                Image x => ("Image", x.Source?.ToString()),
                Picker x => ("Picker", (x.SelectedIndex >= 0 && x.SelectedIndex < x.Items.Count ? x.Items[x.SelectedIndex] : "")
                    + (x.Items.Count == 0 ? "" : " (" + string.Join(" ", x.Items.Take(3)) + (x.Items.Count > 3 ? " ...)" : ")"))),
                ActivityIndicator x when x.IsRunning => ("ActivityIndicator", "running"),
                _ => (null, null),
            };
            string name = string.IsNullOrEmpty(e.StyleId) ? "" : " " + e.StyleId;
            value = (value ?? "").Replace("\r\n", " ").Replace('\n', ' ').Trim();
            if (kind != null && (value.Length > 0 || name.Length > 0 || kind != "Label"))
            {
                lines.Add(kind + name + ":" + (value.Length > 0 ? " " + value : ""));
            }
        }
    }
}
