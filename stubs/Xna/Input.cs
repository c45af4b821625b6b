// Stand-in for the XNA Framework 4.0 input: the state of the game window's mouse and keyboard.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released,
        Pressed
    }

    // XNA's key values are those of Windows Forms.
    public enum Keys
    {
        G = 71,
        I = 73
    }

    public struct MouseState
    {
        public int X { get; internal set; }
        public int Y { get; internal set; }
        public ButtonState LeftButton { get; internal set; }
        public ButtonState RightButton { get; internal set; }
    }

    public static class Mouse
    {
        private static MouseState state;

        public static MouseState GetState()
        {
            return state;
        }

        internal static void Move(int x, int y)
        {
            state.X = x;
            state.Y = y;
        }

        /// <summary>
        /// Only the left and right buttons are kept; XNA's MouseState also reports the middle and X
        /// buttons and the scroll wheel.
        /// </summary>
        internal static void SetButton(MouseButtons button, ButtonState value)
        {
            if (button == MouseButtons.Left) state.LeftButton = value;
            else if (button == MouseButtons.Right) state.RightButton = value;
        }
    }

    public struct KeyboardState
    {
        private readonly HashSet<int> pressed;

        internal KeyboardState(HashSet<int> pressed)
        {
            this.pressed = pressed;
        }

        public bool IsKeyDown(Keys key)
        {
            return pressed != null && pressed.Contains((int)key);
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }

    public static class Keyboard
    {
        internal static readonly HashSet<int> Pressed = new HashSet<int>();

        public static KeyboardState GetState()
        {
            return new KeyboardState(new HashSet<int>(Pressed));
        }
    }
}
