using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace pencilCity
{
    /// <summary>
    /// A drop-down list of items. Closed, it shows the selected item in its box; a click on the box
    /// opens it over the box, one row an item, and a click on a row selects that item. A disabled
    /// list ignores clicks.
    /// </summary>
    public class ComboList
    {
        private List<string> items;
        private Texture2D texture;
        private Texture2D openTexture;
        private SpriteFont font;
        private Vector2 position;
        private bool open = false;
        private int selectedItem = 0;
        private bool enabled = false;

        public int SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// The textures and the font may still be null here; they are only read when drawing and
        /// clicking.
        /// </summary>
        public ComboList(List<string> items, ref Texture2D texture, ref Texture2D openTexture, ref SpriteFont font, Vector2 position)
        {
            this.items = items;
            this.texture = texture;
            this.openTexture = openTexture;
            this.font = font;
            this.position = position;
        }

        // The open list is split into one row per item.
        private int rowHeight
        {
            get { return openTexture.Height / items.Count; }
        }

        public void Click(Vector2 pointer)
        {
            if (!enabled) return;
            Point p = new Point((int)pointer.X, (int)pointer.Y);
            if (!open)
            {
                open = new Rectangle((int)position.X, (int)position.Y, texture.Width, texture.Height).Contains(p);
                return;
            }
            // Open: a row selects its item; either way the list closes.
            if (new Rectangle((int)position.X, (int)position.Y, openTexture.Width, rowHeight * items.Count).Contains(p))
                selectedItem = (p.Y - (int)position.Y) / rowHeight;
            open = false;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (!open)
            {
                spriteBatch.Draw(texture, position, Color.White);
                spriteBatch.DrawString(font, items[selectedItem], new Vector2(position.X + 3, position.Y), Color.Black);
                return;
            }
            spriteBatch.Draw(openTexture, position, Color.White);
            for (int i = 0; i < items.Count; i++)
                spriteBatch.DrawString(font, items[i], new Vector2(position.X + 3, position.Y + i * rowHeight), i == selectedItem ? Color.Blue : Color.Black);
        }
    }
}
