using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace pencilCity
{
    /// <summary>
    /// Needed so the XmlSerializer can write and read Building and Road objects through Tile-typed
    /// references.
    /// </summary>
    [XmlInclude(typeof(Building))]
    [XmlInclude(typeof(Road))]
    public class Tile
    {
        // This is used for the graph.
        private int nodeID;

        // The location in the graph which we are using.
        private Point location;

        // The tile type of this grid position.
        private TileTypes tileType;

        // Properties
        public int NodeID
        {
            get { return nodeID; }
            set { nodeID = value; }
        }

        public Point Location {
            get { return location; }
            set { location = value; }
        }

        public TileTypes TileType {
            get { return tileType; }
            set { tileType = value; }
        }

        // Constructor; creates a new tile with an ID
        public Tile() { }

        /// <summary>
        /// nodeID, location and type are all needed for a tile in the graph; the empty constructor
        /// exists only for the XmlSerializer.
        /// </summary>
        public Tile(int nodeID, Point location, TileTypes type)
        {
            this.NodeID = nodeID;
            this.Location = location;
            this.TileType = type;
        }
    }
}
