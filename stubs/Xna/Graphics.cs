// Stand-in for the XNA Framework 4.0 graphics: the device's back buffer is a System.Drawing
// bitmap, and sprites, text and primitives are drawn on it with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Microsoft.Xna.Framework.Graphics
{
    using Graphics = System.Drawing.Graphics;

    public enum SpriteEffects
    {
        None
    }

    public enum PrimitiveType
    {
        LineList
    }

    public struct Viewport
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
    }

    public class GraphicsDevice : IDisposable
    {
        internal Bitmap BackBuffer;
        internal Graphics Graphics;
        internal BasicEffect Effect;

        internal GraphicsDevice(int width, int height)
        {
            Resize(width, height);
        }

        internal int Width { get { return BackBuffer.Width; } }
        internal int Height { get { return BackBuffer.Height; } }

        public Viewport Viewport
        {
            get { return new Viewport { Width = Width, Height = Height }; }
        }

        internal void Resize(int width, int height)
        {
            Dispose();
            BackBuffer = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            Graphics = Graphics.FromImage(BackBuffer);
            Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            Graphics.PixelOffsetMode = PixelOffsetMode.Half;
        }

        public void Clear(Color color)
        {
            Graphics.Clear(color.ToDrawing());
        }

        // Vertices are in clip space (-1 to 1, y up), as the applied effect leaves them.
        public void DrawUserPrimitives(PrimitiveType primitiveType, VertexPositionColor[] vertexData, int vertexOffset, int primitiveCount)
        {
            if (Effect == null)
                throw new InvalidOperationException("An effect must be applied before drawing primitives.");
            for (int i = 0; i < primitiveCount; i++)
            {
                VertexPositionColor a = vertexData[vertexOffset + 2 * i];
                VertexPositionColor b = vertexData[vertexOffset + 2 * i + 1];
                System.Drawing.Color color = Effect.VertexColorEnabled ? a.Color.ToDrawing() : System.Drawing.Color.White;
                using (Pen pen = new Pen(color))
                    Graphics.DrawLine(pen, ToPixels(a.Position), ToPixels(b.Position));
            }
        }

        private PointF ToPixels(Vector3 position)
        {
            return new PointF((position.X + 1) / 2 * Width, (1 - position.Y) / 2 * Height);
        }

        public void GetBackBufferData(Color[] data)
        {
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                    data[y * Width + x] = new Color(BackBuffer.GetPixel(x, y));
        }

        public void Dispose()
        {
            if (Graphics != null) Graphics.Dispose();
            if (BackBuffer != null) BackBuffer.Dispose();
        }
    }

    public class Texture2D
    {
        internal readonly Bitmap Bitmap;

        internal Texture2D(string path)
        {
            using (Stream file = File.OpenRead(path))
            using (Image image = Image.FromStream(file))
                Bitmap = new Bitmap(image);
        }

        public int Width { get { return Bitmap.Width; } }
        public int Height { get { return Bitmap.Height; } }
    }

    public class SpriteFont
    {
        internal readonly Font Font;

        internal SpriteFont(string fontName, float size)
        {
            // A font name that is not installed falls back to a default family in System.Drawing,
            // whereas XNA's content build fails for a missing font.
            Font = new Font(fontName, size, GraphicsUnit.Point);
        }
    }

    // Sprites are drawn at once, in the order given, which is what XNA's deferred batch shows.
    public class SpriteBatch
    {
        private readonly GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        /// <summary>
        /// Begin and End do nothing, so Draw and DrawString paint at once even outside a Begin and
        /// End pair, where XNA's SpriteBatch throws an InvalidOperationException.
        /// </summary>
        public void Begin() { }
        public void End() { }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
                         Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            Graphics g = device.Graphics;
            GraphicsState state = g.Save();
            g.TranslateTransform(position.X, position.Y);
            g.RotateTransform((float)(rotation * 180 / Math.PI));
            g.ScaleTransform(scale, scale);
            using (ImageAttributes tint = new ImageAttributes())
            {
                // XNA multiplies each texel by the tint colour.
                Color c = color;
                tint.SetColorMatrix(new ColorMatrix(new[]
                {
                    new[] { c.R / 255f, 0, 0, 0, 0 },
                    new[] { 0, c.G / 255f, 0, 0, 0 },
                    new[] { 0, 0, c.B / 255f, 0, 0 },
                    new[] { 0, 0, 0, c.A / 255f, 0 },
                    new[] { 0, 0, 0, 0, 1f }
                }));
                g.DrawImage(texture.Bitmap,
                            new System.Drawing.Rectangle((int)-origin.X, (int)-origin.Y, source.Width, source.Height),
                            source.X, source.Y, source.Width, source.Height, GraphicsUnit.Pixel,
                            color.ToDrawing().ToArgb() == System.Drawing.Color.White.ToArgb() ? null : tint);
            }
            g.Restore(state);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            using (Brush brush = new SolidBrush(color.ToDrawing()))
                device.Graphics.DrawString(text, spriteFont.Font, brush, position.X, position.Y, StringFormat.GenericTypographic);
        }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }
    }

    public class BasicEffect
    {
        public BasicEffect(GraphicsDevice device)
        {
            CurrentTechnique = new EffectTechnique(device, this);
        }

        public bool VertexColorEnabled { get; set; }
        public EffectTechnique CurrentTechnique { get; private set; }
    }

    public class EffectTechnique
    {
        internal EffectTechnique(GraphicsDevice device, BasicEffect effect)
        {
            Passes = new[] { new EffectPass(device, effect) };
        }

        public EffectPass[] Passes { get; private set; }
    }

    public class EffectPass
    {
        private readonly GraphicsDevice device;
        private readonly BasicEffect effect;

        internal EffectPass(GraphicsDevice device, BasicEffect effect)
        {
            this.device = device;
            this.effect = effect;
        }

        // Makes the effect the one that the device draws primitives with.
        public void Apply()
        {
            device.Effect = effect;
        }
    }
}
