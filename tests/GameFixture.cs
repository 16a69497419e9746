using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace DordeRa.Tests
{
    /// <summary>
    /// One DordeRaGame for the whole run, started as Program.Main starts it, on a thread of its own
    /// (its GL context lives there). Tests hold keys in the keyboard state MonoGame reports and run
    /// real frames; the save data goes to a temporary folder.
    /// </summary>
    public class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly Thread thread;
        private List<Keys> keys;

        public DordeRaGame Game { get; private set; }

        /// <summary>
        /// DordeRaGame stepped one 1/60 s update and draw at a time, so a held key is seen by
        /// exactly the frames that hold it.
        /// </summary>
        private class SteppedGame : DordeRaGame
        {
            private static readonly TimeSpan Frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            private GameTime time = new GameTime();

            public void Step()
            {
                time = new GameTime(time.TotalGameTime + Frame, Frame);
                Update(time);
                Draw(time);
            }
        }

        public GameFixture()
        {
            StorageDevice.RootPath = Path.Combine(Path.GetTempPath(), "dordera-tests-" + Guid.NewGuid());
            thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.Start();
            Run(() =>
            {
                Game = new SteppedGame();
                Game.RunOneFrame();
                keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            });
        }

        /// <summary>
        /// The screen DordeRaGame updates and draws now.
        /// </summary>
        public Screen Current
        {
            get { return Field<Screen>(Game, "currentScreen"); }
        }

        /// <summary>
        /// A private field of the owner's class or of a class it derives from.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            throw new MissingFieldException(name);
        }

        public void Run(Action action)
        {
            Run<object>(() => { action(); return null; });
        }

        public T Run<T>(Func<T> func)
        {
            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        /// <summary>
        /// Runs frames with the given keys held, until the condition holds (checked after each
        /// frame) or max frames have run; returns whether it held.
        /// </summary>
        public bool Until(Func<bool> condition, int max, params Keys[] held)
        {
            return Run(() =>
            {
                keys.Clear();
                keys.AddRange(held);
                for (int i = 0; i < max; i++)
                {
                    ((SteppedGame)Game).Step();
                    if (condition())
                    {
                        keys.Clear();
                        return true;
                    }
                }
                keys.Clear();
                return false;
            });
        }

        public void Frames(int count, params Keys[] held)
        {
            Until(() => false, count, held);
        }

        /// <summary>
        /// Lets the menus' 150 ms input delay pass, then holds the keys for one frame.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            Frames(10);
            Frames(1, keys);
            Frames(1);
        }

        /// <summary>
        /// Content/Levels in the checkout, where the level sources are.
        /// </summary>
        public static string LevelSources()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "DordeRa.csproj")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            return Path.Combine(dir, "Content", "Levels");
        }

        /// <summary>
        /// Gives or takes the window's focus, as the platform does.
        /// </summary>
        public void SetActive(bool active)
        {
            Run(() => typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Microsoft.Xna.Framework.GamePlatform")
                .GetProperty("IsActive").SetValue(Field<object>(Game, "Platform"), active));
        }

        /// <summary>
        /// Switches straight to a state, as the game's own buttons do.
        /// </summary>
        public void ChangeState(GameState state)
        {
            Run(() => DordeRaGame.ChangeState(state));
            Frames(1);
        }

        public void Dispose()
        {
            Run(() => Game.Dispose());
            work.CompleteAdding();
            thread.Join();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
