using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace pencilCity
{
    /// <summary>
    /// Draws primitives from vertices given in window pixels: the vertices added between Begin and
    /// End are drawn at End as the primitive type given to Begin.
    /// </summary>
    public class PrimitiveBatch
    {
        private GraphicsDevice device;
        private BasicEffect effect;
        private List<VertexPositionColor> vertices = new List<VertexPositionColor>();
        private PrimitiveType primitiveType;

        public PrimitiveBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
            effect = new BasicEffect(graphicsDevice);
            effect.VertexColorEnabled = true;
        }

        public void Begin(PrimitiveType primitiveType)
        {
            this.primitiveType = primitiveType;
            vertices.Clear();
        }

        public void AddVertex(Vector2 position, Color color)
        {
            // The effect draws in clip space: x from -1 (left) to 1, y from 1 (top) to -1.
            Viewport viewport = device.Viewport;
            vertices.Add(new VertexPositionColor(new Vector3(position.X / viewport.Width * 2 - 1, 1 - position.Y / viewport.Height * 2, 0), color));
        }

        public void End()
        {
            // A line list takes two vertices a line.
            int primitiveCount = vertices.Count / 2;
            if (primitiveCount == 0) return;
            effect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserPrimitives(primitiveType, vertices.ToArray(), 0, primitiveCount);
        }
    }
}
