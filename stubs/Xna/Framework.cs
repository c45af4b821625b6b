// Stand-in for the XNA Framework 4.0: only the members that the game calls. The game window is a
// Windows Forms form, as XNA's own is, and drawing is handed on to System.Drawing.
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace Microsoft.Xna.Framework
{
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static bool operator ==(Point a, Point b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Point a, Point b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Point && this == (Point)obj; }
        public override int GetHashCode() { return X * 31 + Y; }
        public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
    }

    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public bool Contains(Point value)
        {
            return value.X >= X && value.X < X + Width && value.Y >= Y && value.Y < Y + Height;
        }
    }

    public struct Color
    {
        private readonly System.Drawing.Color value;

        internal Color(System.Drawing.Color value)
        {
            this.value = value;
        }

        public byte R { get { return value.R; } }
        public byte G { get { return value.G; } }
        public byte B { get { return value.B; } }
        public byte A { get { return value.A; } }

        public static Color White { get { return new Color(System.Drawing.Color.White); } }
        public static Color Black { get { return new Color(System.Drawing.Color.Black); } }
        public static Color Blue { get { return new Color(System.Drawing.Color.Blue); } }
        public static Color Green { get { return new Color(System.Drawing.Color.Green); } }
        public static Color CornflowerBlue { get { return new Color(System.Drawing.Color.CornflowerBlue); } }

        internal System.Drawing.Color ToDrawing()
        {
            return value;
        }
    }

    public static class MathHelper
    {
        public static float ToRadians(float degrees)
        {
            return (float)(degrees * Math.PI / 180.0);
        }
    }

    public class GameTime
    {
        /// <summary>
        /// totalGameTime is dropped, so this GameTime has no TotalGameTime, while XNA's GameTime
        /// keeps it.
        /// </summary>
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameWindow
    {
        internal Form Form;

        public string Title { get; set; }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.GraphicsDeviceManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 480;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        // Makes the device on the first call, as XNA does, and sizes its back buffer; Run sizes the
        // window from it.
        public void ApplyChanges()
        {
            if (GraphicsDevice == null)
                GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
            else
                GraphicsDevice.Resize(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    public class Game : IDisposable
    {
        private bool closed;

        public Game()
        {
            Content = new ContentManager();
            Window = new GameWindow();
            // IsFixedTimeStep and TargetElapsedTime are only stored. Run calls Update once a frame
            // with the measured time, whereas XNA with a fixed step calls Update at that interval
            // with ElapsedGameTime equal to it.
            IsFixedTimeStep = true;
            TargetElapsedTime = TimeSpan.FromTicks(166667);
        }

        internal GraphicsDeviceManager GraphicsDeviceManager { get; set; }

        public ContentManager Content { get; set; }
        public GameWindow Window { get; private set; }
        /// <summary>
        /// This is never read, so the cursor shows over the window either way, unlike XNA, which
        /// hides it while this is false.
        /// </summary>
        public bool IsMouseVisible { get; set; }
        public bool IsFixedTimeStep { get; set; }
        public TimeSpan TargetElapsedTime { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return GraphicsDeviceManager == null ? null : GraphicsDeviceManager.GraphicsDevice; }
        }

        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        // Update and Draw run on this thread in turn, so a dialog that Update opens holds the loop
        // until it closes. Closing the window ends Run.
        public void Run()
        {
            if (GraphicsDeviceManager == null)
                throw new InvalidOperationException("No GraphicsDeviceManager was made for this game.");
            if (GraphicsDevice == null) GraphicsDeviceManager.ApplyChanges();
            Initialize();

            GameForm form = new GameForm(GraphicsDevice);
            // The title is copied only here, so later changes to Window.Title do not reach the
            // form, unlike XNA, where setting Title renames the window.
            form.Text = Window.Title;
            form.FormClosed += delegate { closed = true; };
            Window.Form = form;
            form.Show();

            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan last = TimeSpan.Zero;
            while (!closed)
            {
                Application.DoEvents();
                if (closed) break;
                TimeSpan now = clock.Elapsed;
                GameTime time = new GameTime(now, now - last);
                last = now;
                Update(time);
                if (closed) break;
                Draw(time);
                form.Present();
            }
            UnloadContent();
        }

        public void Dispose()
        {
            if (Window.Form != null) Window.Form.Dispose();
            if (GraphicsDevice != null) GraphicsDevice.Dispose();
        }
    }

    // The game window: shows the device's back buffer and feeds the mouse and the keyboard.
    internal class GameForm : Form
    {
        private readonly GraphicsDevice device;

        public GameForm(GraphicsDevice device)
        {
            this.device = device;
            ClientSize = new System.Drawing.Size(device.Width, device.Height);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            KeyPreview = true;
            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        public void Present()
        {
            using (System.Drawing.Graphics g = CreateGraphics())
                g.DrawImageUnscaled(device.BackBuffer, 0, 0);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImageUnscaled(device.BackBuffer, 0, 0);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Mouse.Move(e.X, e.Y);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Mouse.Move(e.X, e.Y);
            Mouse.SetButton(e.Button, ButtonState.Pressed);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Mouse.Move(e.X, e.Y);
            Mouse.SetButton(e.Button, ButtonState.Released);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            Keyboard.Pressed.Add((int)e.KeyCode);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            Keyboard.Pressed.Remove((int)e.KeyCode);
        }
    }
}
