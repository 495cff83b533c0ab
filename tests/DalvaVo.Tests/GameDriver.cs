using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using DalvaVo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

// One game window at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalvaVo.Tests
{
    /// <summary>
    /// Plays the real game as a player would: a component of the running game that follows a
    /// script, pressing keys on the game's keyboard and waiting for what the screens show.
    /// Each step of a script is a condition to wait for; the run fails when one never comes.
    /// </summary>
    public sealed class GameDriver : GameComponent
    {
        const int MaxWaitFrames = 1200;

        // MonoGame's keyboard state on DesktopGL is the list of keys that SDL reports down.
        static List<Keys> Keyboard
        {
            get { return (List<Keys>)typeof(Microsoft.Xna.Framework.Input.Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        readonly IEnumerator<Func<bool>> script;
        readonly Dictionary<Keys, int> releases = new Dictionary<Keys, int>();
        Func<bool> waitingFor;
        int frame;
        int waited;
        bool finished;
        bool closeExpected;

        GameDriver(Game game, Func<GameDriver, IEnumerable<Func<bool>>> script) : base(game)
        {
            UpdateOrder = int.MaxValue;
            this.script = script(this).GetEnumerator();
        }

        /// <summary>
        /// Plays the script in a new game, from the trial with nobody signed in, and returns
        /// once the game has closed: the script's end closes it unless the game already does so
        /// itself. MonoGame runs one game per process, so the game runs in a process of its own
        /// (Main); the script is a static method of a test class.
        /// </summary>
        public static void Play(Func<GameDriver, IEnumerable<Func<bool>>> script)
        {
            if (Environment.GetEnvironmentVariable("DALVAVO_STORAGE") == null)
                Environment.SetEnvironmentVariable("DALVAVO_STORAGE", Path.Combine(Path.GetTempPath(), "DalvaVoTests" + Environment.ProcessId));

            ProcessStartInfo start = new ProcessStartInfo("dotnet");
            start.ArgumentList.Add("exec");
            start.ArgumentList.Add(typeof(GameDriver).Assembly.Location);
            start.ArgumentList.Add(script.Method.DeclaringType.FullName);
            start.ArgumentList.Add(script.Method.Name);
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process game = Process.Start(start))
            {
                Task<string> output = game.StandardOutput.ReadToEndAsync();
                string errors = game.StandardError.ReadToEnd();
                game.WaitForExit();
                Assert.True(game.ExitCode == 0, errors + output.Result);
            }
        }

        /// <summary>
        /// The game process: plays the script that the arguments name.
        /// </summary>
        public static int Main(string[] args)
        {
            Func<GameDriver, IEnumerable<Func<bool>>> script = (Func<GameDriver, IEnumerable<Func<bool>>>)Delegate.CreateDelegate(
                typeof(Func<GameDriver, IEnumerable<Func<bool>>>),
                typeof(GameDriver).Assembly.GetType(args[0]).GetMethod(args[1], BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static));
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);

            GameDriver driver;
            using (global::DalvaVo.DalvaVo game = new global::DalvaVo.DalvaVo())
            {
                driver = new GameDriver(game, script);
                game.Components.Add(driver);
                game.Run();
            }
            if (!driver.finished && !driver.closeExpected)
                throw new InvalidOperationException("the game closed before the script ended");
            return 0;
        }

        public override void Update(GameTime gameTime)
        {
            frame++;
            foreach (Keys key in releases.Where(r => r.Value <= frame).Select(r => r.Key).ToList())
            {
                Keyboard.Remove(key);
                releases.Remove(key);
            }

            if (finished)
            {
                if (++waited > MaxWaitFrames)
                    Game.Exit();
                return;
            }

            if (waitingFor != null && !waitingFor())
            {
                if (++waited > MaxWaitFrames)
                    throw new TimeoutException("waited too long at frame " + frame + "; screens: " +
                        string.Join(", ", Screens.Select(s => s.GetType().Name + ":" + s.ScreenState)));
                return;
            }
            waited = 0;

            if (script.MoveNext())
                waitingFor = script.Current;
            else
            {
                finished = true;
                Game.Exit();
            }
        }

        /// <summary>
        /// Holds the key down for two frames; the step waits until it has been seen.
        /// </summary>
        public Func<bool> Press(Keys key)
        {
            if (!Keyboard.Contains(key))
                Keyboard.Add(key);
            releases[key] = frame + 2;
            return Frames(4);
        }

        /// <summary>
        /// Says that the game is to close by itself from the next step on; the step that
        /// follows waits for that.
        /// </summary>
        public void ExpectClose()
        {
            closeExpected = true;
        }

        public Func<bool> Frames(int count)
        {
            int until = frame + count;
            return () => frame >= until;
        }

        /// <summary>
        /// Waits until the topmost screen is of that type and has come on.
        /// </summary>
        public Func<bool> Until<T>() where T : GameScreen
        {
            return () => Top is T && Top.ScreenState == ScreenState.Active;
        }

        public GameScreen[] Screens
        {
            get { return global::DalvaVo.DalvaVo.screenManager.GetScreens(); }
        }

        public GameScreen Top
        {
            get { return Screens.LastOrDefault(); }
        }

        /// <summary>
        /// The steps a player takes to the main menu: past the welcome popup and the splash
        /// screen, then Sign In.
        /// </summary>
        public IEnumerable<Func<bool>> ToSignedInMainMenu()
        {
            yield return Until<InPlayMessageScreen>();
            yield return Press(Keys.Enter);
            yield return Until<SplashMenuScreen>();
            yield return Press(Keys.Enter);
            yield return Until<BubbleMainMenuScreen>();
            yield return Press(Keys.Enter);
            yield return () => Entries(Top).Count == 6;
        }

        /// <summary>
        /// Moves down the menu to that entry and selects it.
        /// </summary>
        public IEnumerable<Func<bool>> Select(int entryIndex)
        {
            for (int i = 0; i < entryIndex; i++)
                yield return Press(Keys.Down);
            yield return Press(Keys.Enter);
        }

        /// <summary>
        /// A private field of a screen, to look at what it shows.
        /// </summary>
        public static object Field(object screen, string name)
        {
            for (Type t = screen.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                    return field.GetValue(screen);
            }
            throw new MissingFieldException(screen.GetType().Name, name);
        }

        /// <summary>
        /// The entries that a menu screen shows.
        /// </summary>
        public static IList<string> Entries(GameScreen menu)
        {
            return (IList<string>)typeof(MenuScreen).GetProperty("MenuEntries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
        }
    }
}
