// Does Unity's part: stands in for the Unity player (frame loop, the player's input, what the screen shows).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Launcher
{
    /// <summary>
    /// The running game: the scene, the frame loop at real-time pace and the player's commands, one a line.
    /// The same for the console (Program) and for tests.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public const float FrameTime = 1f / 30f;

        public const string Help =
            "commands:\n" +
            "  show                          the active views: texts, input fields, buttons, icons and colours; clickable objects\n" +
            "  type <view> <field> <text>    set an input field (field name on the view's script or object name) or a dropdown's option\n" +
            "  click <view> <method> [arg]   call a view's public method, as its button would\n" +
            "  press <view> <button>         press a button of the view (its label or object name)\n" +
            "  tap <x> <y>                   click at a screen point (space, map)\n" +
            "  wait <seconds>                let the game run\n" +
            "  quit                          quit the game";

        readonly TextWriter _echo, _logEcho;
        readonly Stopwatch _clock = Stopwatch.StartNew();
        double _nextFrame;
        string _oldEnvPath;
        bool _envChanged, _quit, _disposed;

        public Scene Scene { get; private set; }

        /// <summary>True once the player quit or the game asked to (Application.Quit).</summary>
        public bool QuitRequested => _quit || EngineHost.QuitRequested;

        /// <param name="echo">Where the command output is printed as well (the console); null: nowhere.</param>
        /// <param name="logEcho">Where the game's log is written; null: nowhere.</param>
        public Game(TextWriter echo = null, TextWriter logEcho = null)
        {
            _echo = echo;
            _logEcho = logEcho ?? TextWriter.Null;
        }

        /// <summary>
        /// Builds the scene with the given persistent data folder (null: PERSISTENT_DATA_PATH) and runs the first frame;
        /// in edit mode with MainObjectScript._isEditMode ticked, as in the inspector.
        /// </summary>
        public static Game Start(string dataFolder, TextWriter echo = null, TextWriter logEcho = null, bool editMode = false)
        {
            var game = new Game(echo, logEcho);
            game.Run(dataFolder, editMode);
            return game;
        }

        void Run(string dataFolder, bool editMode)
        {
            if (!string.IsNullOrEmpty(dataFolder))
            {
                // The environment setting wins over the host's in Application.persistentDataPath: set both.
                _oldEnvPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (_oldEnvPath != dataFolder)
                {
                    Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataFolder);
                    _envChanged = true;
                }
                EngineHost.PersistentDataPath = dataFolder;
            }
            EngineHost.LogWriter = _logEcho;
            EngineHost.ErrorWriter = _logEcho;
            Scene = Scene.Build();
            typeof(MainObjectScript).GetField("_isEditMode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Scene.ScriptOf("MainObject"), editMode);
            Frame();
        }

        /// <summary>One frame, at real-time pace (sleeps until the frame is due).</summary>
        public void Frame()
        {
            double wait = _nextFrame - _clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            _nextFrame = Math.Max(_nextFrame, _clock.Elapsed.TotalSeconds - FrameTime) + FrameTime;
            EngineHost.Step(FrameTime);
        }

        /// <summary>Runs frames until the condition holds (checked between frames) or the time is over.</summary>
        public bool WaitUntil(Func<bool> condition, double seconds)
        {
            var end = _clock.Elapsed.TotalSeconds + seconds;
            while (!condition())
            {
                if (_clock.Elapsed.TotalSeconds >= end || QuitRequested) return condition();
                Frame();
            }
            return true;
        }

        /// <summary>Applies one command line, between frames, and returns what it printed.</summary>
        public string Do(string commandLine)
        {
            string output;
            try
            {
                output = Execute((commandLine ?? "").Trim());
            }
            catch (ArgumentException e) when (!(e is ArgumentNullException))
            {
                output = e.Message;
            }
            catch (Exception e)
            {
                var error = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                string where = error.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
                output = "error: " + error.GetType().Name + ": " + error.Message + (where.Length > 0 ? " (" + where + ")" : "");
            }
            if (output.Length > 0 && _echo != null)
            {
                _echo.WriteLine(output);
                _echo.Flush();
            }
            return output;
        }

        string Execute(string line)
        {
            var words = line.Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0].ToLowerInvariant() : "";
            switch (command)
            {
                case "":
                    return "";
                case "show":
                    return ScreenText.Show(Scene);
                case "type" when words.Length >= 3:
                    return TypeInto(FindView(words[1]), words[2], words.Length > 3 ? words[3] : "");
                case "click" when words.Length >= 3:
                    return Click(FindView(words[1]), words[2], words.Length > 3 ? words[3] : null);
                case "press" when words.Length >= 3:
                    return Press(FindView(words[1]), string.Join(" ", words.Skip(2)));
                case "tap" when words.Length == 3:
                    EngineHost.Click(new Vector3(ParseFloat(words[1]), ParseFloat(words[2]), 0));
                    Frame();
                    return "";
                case "wait" when words.Length == 2:
                    double seconds = ParseFloat(words[1]);
                    WaitUntil(() => false, seconds);
                    return "";
                case "quit":
                    _quit = true;
                    return "";
                default:
                    return Help;
            }
        }

        static float ParseFloat(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        // ---- The commands ----

        string TypeInto(Component view, string fieldName, string text)
        {
            var input = FieldsOf<InputField>(view).FirstOrDefault(f => Is(f.Key, fieldName)).Value
                        ?? ScreenText.InputsIn(view.gameObject).FirstOrDefault(i => Is(i.name, fieldName));
            // A dropdown takes the option with that text, as the player's pick in its list.
            if (input == null && FieldsOf<Dropdown>(view).FirstOrDefault(f => Is(f.Key, fieldName)).Value is Dropdown dropdown)
            {
                int option = dropdown.options.FindIndex(o => Is(o.text, text));
                if (option < 0) return "no option " + text + " in " + fieldName;
                dropdown.value = option;
                return "";
            }
            // A toggle (check box) takes "on" or "off", as the player's click on it.
            if (input == null && FieldsOf<Toggle>(view).FirstOrDefault(f => Is(f.Key, fieldName)).Value is Toggle toggle)
            {
                toggle.isOn = Is(text, "on");
                return "";
            }
            if (input == null) return "no input field " + fieldName + " on " + view.GetType().Name;
            input.text = text;
            return "";
        }

        string Click(Component view, string methodName, string arg)
        {
            var methods = view.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => Is(m.Name, methodName) && m.GetParameters().Length == (arg == null ? 0 : 1)).ToList();
            if (methods.Count == 0) return "no public method " + methodName + (arg == null ? "()" : "(arg)") + " on " + view.GetType().Name;
            var method = methods[0];
            object[] args = arg == null ? null : new[] { ConvertArg(arg, method.GetParameters()[0].ParameterType) };
            method.Invoke(view, args);
            return "";
        }

        static object ConvertArg(string arg, System.Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, arg, true);
            return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        string Press(Component view, string label)
        {
            var buttons = ScreenText.ButtonsIn(view.gameObject).ToList();
            var button = buttons.FirstOrDefault(b => Is(ScreenText.Label(b), label)) ??
                         buttons.FirstOrDefault(b => Is(b.name, label) || Is(ScreenText.PathOf(b, view.gameObject), label));
            if (button == null) return "no button " + label + " on " + view.name;
            if (!button.interactable) return "button " + label + " is not interactable";
            button.onClick.Invoke();
            return "";
        }

        static bool Is(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        static IEnumerable<KeyValuePair<string, T>> FieldsOf<T>(Component c) where T : Object
        {
            for (System.Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(T).IsAssignableFrom(f.FieldType) && f.GetValue(c) is T value && value)
                        yield return new KeyValuePair<string, T>(f.Name, value);
        }

        /// <summary>
        /// A view by the ViewGlobalController field or the static view name, else by the class name (case-insensitive);
        /// else by those names without "_", "UI", "View", "ViewLogic", "Tab"; else by a unique prefix.
        /// Scene objects (MainObject, ViewGlobal ...) are found by name too.
        /// </summary>
        public Component FindView(string name)
        {
            var candidates = Scene.Views.Select(v => (Names: v.StaticNames.Concat(new[] { v.Name }).ToList(), Class: v.ClassName, (Component)v.Script))
                .Concat(new[] { "MainObject", "ViewGlobal", "MainPlayer" }
                    .Select(n => (Names: new List<string> { n }, Class: (string)null, Scene.ScriptOf(n))))
                .ToList();
            foreach (var match in new Func<string, bool>[]
                     {
                         n => Is(n, name),
                         n => Is(Short(n), Short(name)),
                         n => Short(n).StartsWith(Short(name), StringComparison.OrdinalIgnoreCase),
                     })
            foreach (var byClass in new[] { false, true })
            {
                var found = candidates.Where(c => byClass ? c.Class != null && match(c.Class) : c.Names.Any(match)).Select(c => c.Item3).Distinct().ToList();
                if (found.Count == 1) return found[0];
                if (found.Count > 1)
                    throw new ArgumentException("view " + name + " is ambiguous: " + string.Join(", ", found.Select(f => f.name)));
            }
            throw new ArgumentException("no view " + name);
        }

        static string Short(string name)
        {
            string s = name.TrimStart('_');
            foreach (var suffix in new[] { "ViewLogic", "View", "UI", "Tab" })
                if (s.Length > suffix.Length && s.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                    s = s.Substring(0, s.Length - suffix.Length);
            return s.ToLowerInvariant();
        }

        /// <summary>Quits (OnApplicationQuit: the client stops its connections) and empties the engine.</summary>
        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            EngineHost.Quit();
            EngineHost.Reset();
            EngineHost.LogWriter = null;
            EngineHost.ErrorWriter = null;
            if (_envChanged) Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _oldEnvPath);
        }
    }
}
