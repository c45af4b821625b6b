using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace pencilCity
{
    /// <summary>
    /// A pop-up menu of icons placed around its location. Items are numbered in the order they are
    /// added; -1 means no item.
    /// </summary>
    public class RightClickMenu
    {
        private List<Texture2D> textures = new List<Texture2D>();
        private List<Texture2D> selectedTextures = new List<Texture2D>();
        private List<Vector2> offsets = new List<Vector2>();
        private Vector2 location;
        private bool open = false;

        public bool Open
        {
            get { return open; }
            set { open = value; }
        }

        public void addMenuItem(Texture2D texture, Texture2D selectedTexture, Vector2 offset)
        {
            textures.Add(texture);
            selectedTextures.Add(selectedTexture);
            offsets.Add(offset);
        }

        public void setMenuLocation(Vector2 location)
        {
            this.location = location;
        }

        private Vector2 itemPosition(int item)
        {
            return new Vector2(location.X + offsets[item].X, location.Y + offsets[item].Y);
        }

        // The item whose texture lies under the point, or -1 when the menu is closed or none does.
        private int itemAt(Point point)
        {
            if (!open) return -1;
            for (int i = 0; i < textures.Count; i++)
            {
                Vector2 p = itemPosition(i);
                if (new Rectangle((int)p.X, (int)p.Y, textures[i].Width, textures[i].Height).Contains(point))
                    return i;
            }
            return -1;
        }

        public int click(Point point)
        {
            return itemAt(point);
        }

        /// <summary>
        /// Draws the open menu, the item under the pointer with its selected texture, and returns
        /// that item's number (-1 for none).
        /// </summary>
        public int drawMenu(SpriteBatch spriteBatch, Point pointer)
        {
            int selected = itemAt(pointer);
            if (open)
                for (int i = 0; i < textures.Count; i++)
                    spriteBatch.Draw(i == selected ? selectedTextures[i] : textures[i], itemPosition(i), Color.White);
            return selected;
        }
    }
}
