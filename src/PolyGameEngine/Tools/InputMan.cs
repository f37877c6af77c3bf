/*
 * Keeps the keyboard and mouse state of the current and previous Update. The edge queries
 * (OnPress, OnRelease, the mouse-press methods, scrollDirection) compare the two; IsKeyDown and
 * the positions read only the current state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace PolyGameEngine.Tools
{
    /// <summary>
    /// Keyboard and mouse state of this frame and the one before; Update() once a frame.
    /// </summary>
    public static class InputMan
    {
        /// <summary>
        /// These readers can be replaced, so other code can feed input in place of the real
        /// keyboard and mouse.
        /// </summary>
        public static Func<KeyboardState> ReadKeyboard = Keyboard.GetState;
        public static Func<MouseState> ReadMouse = Mouse.GetState;
        static KeyboardState keys, oldKeys;
        static MouseState mouse, oldMouse;

        public static void Update()
        {
            oldKeys = keys;
            oldMouse = mouse;
            keys = ReadKeyboard();
            mouse = ReadMouse();
        }

        public static bool IsKeyDown(Keys key)
        {
            return keys.IsKeyDown(key);
        }

        public static bool OnPress(Keys key)
        {
            return keys.IsKeyDown(key) && oldKeys.IsKeyUp(key);
        }

        public static bool OnRelease(Keys key)
        {
            return keys.IsKeyUp(key) && oldKeys.IsKeyDown(key);
        }

        public static Vector2 MousePosition
        {
            get { return new Vector2(mouse.X, mouse.Y); }
        }

        /// <summary>
        /// The mouse snapped to the centre of its cell in a 50 pixel grid.
        /// </summary>
        public static Vector2 MousePositionGrid
        {
            // For mouse x 130, floor(2.6) times 50 plus 25 gives 125, the centre of the cell from
            // 100 to 150.
            get { return new Vector2((float)Math.Floor(mouse.X / 50f) * 50 + 25, (float)Math.Floor(mouse.Y / 50f) * 50 + 25); }
        }

        public static bool onLeftMousePress()
        {
            return mouse.LeftButton == ButtonState.Pressed && oldMouse.LeftButton == ButtonState.Released;
        }

        public static bool onRightMousePress()
        {
            return mouse.RightButton == ButtonState.Pressed && oldMouse.RightButton == ButtonState.Released;
        }

        public static bool onMiddleMousePress()
        {
            return mouse.MiddleButton == ButtonState.Pressed && oldMouse.MiddleButton == ButtonState.Released;
        }

        public static int scrollDirection()
        {
            // Only the sign is returned: -1, 0 or 1 per Update, however far the wheel turned.
            return Math.Sign(mouse.ScrollWheelValue - oldMouse.ScrollWheelValue);
        }
    }
}
