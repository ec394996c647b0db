using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Nightmare.Tests
{
    /// <summary>
    /// Drives a real Game1: its private parts by reflection, frames through its own Update and Draw,
    /// and real clicks through xdotool while the game's loop runs.
    /// </summary>
    static class Play
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static Game1 Start()
        {
            Game1 game = new Game1();
            game.RunOneFrame();
            return game;
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, Any).GetValue(owner);
        }

        public static object Call(object owner, string method, params object[] args)
        {
            return owner.GetType().GetMethod(method, Any).Invoke(owner, args);
        }

        public static Mummy Mummy(Game1 game) { return Get<Mummy>(game, "theMummy"); }
        public static City City(Game1 game) { return Get<City>(game, "theCity"); }

        /// <summary>One Game1.Update of the given length, with no wait.</summary>
        public static void Step(Game1 game, double seconds)
        {
            Call(game, "Update", new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds)));
        }

        /// <summary>Sends the mummy walking east from where it stands, for one frame.</summary>
        public static Mummy WalkEastOneFrame(Game1 game)
        {
            Mummy mummy = Mummy(game);
            mummy.destx = 600;
            mummy.desty = (int)mummy.mMummy.Position.Y;
            mummy.CurrentMummyState = Nightmare.Mummy.MummyState.Walking;
            Step(game, 0.01);
            return mummy;
        }

        /// <summary>Moves every citizen and soldier far off, out of reach of the mummy.</summary>
        public static void ClearStreets(Game1 game)
        {
            foreach (Citizen citizen in City(game).Citizens) citizen.Move(5000, 5000);
            foreach (Soldier soldier in City(game).Soldiers) soldier.Move(5000, 5000);
        }

        public static Texture2D Solid(Game1 game, int width, int height, byte alpha)
        {
            Texture2D texture = new Texture2D(game.GraphicsDevice, width, height);
            Color[] data = new Color[width * height];
            for (int i = 0; i < data.Length; i++) data[i] = new Color((byte)255, (byte)255, (byte)255, alpha);
            texture.SetData(data);
            return texture;
        }

        /// <summary>Game1.Draw into an 800x600 target; returns its pixels.</summary>
        public static Color[] Render(Game1 game)
        {
            using (RenderTarget2D target = new RenderTarget2D(game.GraphicsDevice, 800, 600))
            {
                game.GraphicsDevice.SetRenderTarget(target);
                Call(game, "Draw", new GameTime());
                game.GraphicsDevice.SetRenderTarget(null);
                Color[] pixels = new Color[800 * 600];
                target.GetData(pixels);
                return pixels;
            }
        }

        /// <summary>
        /// Runs the game's own loop while xdotool presses a mouse button at (x, y) of the window and
        /// holds it, so that no tick can miss the press, until done() holds or the timeout, counted
        /// from the first tick; then lets it go. Returns false on the timeout.
        /// </summary>
        public static bool RunWithClick(Game1 game, int button, int x, int y, Func<bool> done, double timeout)
        {
            Driver driver = new Driver(game, done, timeout,
                string.Format("sleep 1 mousemove {0} {1} sleep 0.3 mousedown {2}",
                game.Window.ClientBounds.X + x, game.Window.ClientBounds.Y + y, button));
            game.Components.Add(driver);
            // MonoGame leaves the GL context of a disposed game for the next game loop to delete,
            // which then crashes in GLX, its window gone: drop them.
            ((IList)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.Static | BindingFlags.NonPublic)
                .GetValue(null)).Clear();
            game.Run();
            // The button is let go before the next game starts.
            driver.xdotool.WaitForExit();
            Process.Start("xdotool", "mouseup " + button).WaitForExit();
            return !driver.TimedOut;
        }

        class Driver : GameComponent
        {
            Func<bool> done;
            double timeout;
            string clicks;
            public Process xdotool;
            Stopwatch clock = new Stopwatch();
            public bool TimedOut;

            public Driver(Game game, Func<bool> done, double timeout, string clicks) : base(game)
            {
                this.done = done;
                this.timeout = timeout;
                this.clicks = clicks;
            }

            public override void Update(GameTime gameTime)
            {
                if (clicks != null) { xdotool = Process.Start("xdotool", clicks); clicks = null; clock.Start(); }
                if (done()) Game.Exit();
                else if (clock.Elapsed.TotalSeconds > timeout) { TimedOut = true; Game.Exit(); }
            }
        }
    }
}
