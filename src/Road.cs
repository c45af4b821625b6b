namespace pencilCity
{
    using Microsoft.Xna.Framework;

    /// <summary>
    /// This is a class used to illustrate the roads of the city.
    /// </summary>
    public class Road : Tile
    {
        /// <summary>
        /// This contains information about what part of the road should be drawn.
        /// </summary>
        private RoadTileType roadImage;

        // Getter and setter for variable roadImage.
        public RoadTileType RoadImage
        {
            get
            {
                return this.roadImage;
            }

            set
            {
                this.roadImage = value;
            }
        }

        /// <summary>
        /// This is the default construtor for the class.
        /// </summary>
        public Road()
        {
        }

        /// <summary>
        /// This is a more detailed constructor for road constructor.
        /// </summary>
        /// <param name="nodeID">This is the same as the roads/tiles id.</param>
        /// <param name="location">This is the position on the road on the grid.</param>
        /// <param name="roadImage">This is whether the road is an intersection or a normal road.</param>
        public Road(int nodeID, Point location, RoadTileType roadImage)
        {
            NodeID = nodeID;
            Location = location;
            // The tile type is always Road here; only the road image varies.
            TileType = TileTypes.Road;
            RoadImage = roadImage;
        }
    }
}
