namespace pencilCity
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Serialization;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// This class will represent the grid and will also generate adjacency lists.
    /// </summary>
    public class Grid
    {
        // Random object used for the generation of buildings.
        private Random rand;

        // Getter and setter for rand.
        public Random Rand
        {
            get
            {
                return this.rand;
            }

            set
            {
                rand = value;
            }
        }

        // Grid width and grid height.
        private int width, height;

        public int Width
        {
            get
            {
                return this.width;
            }

            set
            {
                this.width = value;
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }

            set
            {
                this.height = value;
            }
        }

        // Tile information is stored in a 2D array with 0,0 being bottom left.
        private Tile[,] tiles;

        // Getter and setter for tiles variable.
        [XmlIgnore]
        public Tile[,] Tiles
        {
            get
            {
                return this.tiles;
            }

            set
            {
                this.tiles = value;
            }
        }

        /// <summary>
        /// This is the Data Transfer Object for the tiles grid.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlElement("Tiless")]
        public Tile[] DataDto
        {
            get
            {
                // The 2D array is flattened column by column as index i*height+j. In a 5x3 grid,
                // tile (2,1) lands at index 7.
                Tile[] temp = new Tile[width * height];
                for (int i = 0; i < width; i++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        temp[i * height + j] = Tiles[i, j];
                    }
                }

                return temp;
            }

            set
            {
                // Width and Height must be set before this runs. The flat array must hold at least
                // width*height entries, or the indexing throws.
                Tiles = new Tile[width, height];
                for (int i = 0; i < width * height; i++)
                {
                    // This reverses the getter: index 7 with height 3 gives column 2, row 1.
                    Tiles[i / height, i % height] = value[i];
                }
            }
        }

        // This is the rendering size of the tiles. This works best with powers of 2.
        public int TileSize = 32;

        /// <summary>
        /// This is the default constructor for the class.
        /// </summary>
        public Grid()
        {
        }

        /// <summary>
        /// This is the default constructor for the class.
        /// </summary>
        /// <param name="width">The width of the grid.</param>
        /// <param name="height">The height of the grid.</param>
        public Grid(int width, int height)
        {
            Width = width;
            Height = height;
            Tiles = new Tile[this.width, this.height];
            Rand = new Random((int)DateTime.Now.Ticks);
            createPrimaryGrid();
        }

        /// <summary>
        /// This function will create the primary grid. The algorithm can be thought of as two areas: the road areas and the building areas.
        ///
        /// For roads: Every fourth index (ie the initial, fifth, ninth, etc.) will be made a normal road. So, to think of it another way, one normal
        /// road has to be followed by three building tiles and then another normal road tile. This is to perserve the general grids like SimCity.
        ///
        /// For buildings: To make the interface generalized every piece of information (building type, level, etc.) will be loaded using the
        /// function "getBuildingInit".
        /// </summary>
        private void createPrimaryGrid()
        {
            int num = 0;
            for (int j = 0; j < width; j++)
            {
                for (int i = 0; i < height; i++)
                {
                    // The id is built as i*width+j, row by row, so every tile has its own.
                    num = i * width + j;

                    // Tiles where both coordinates are multiples of 4 are intersections. On the
                    // bottom and top edges and the side columns they get three-way T shapes
                    // instead of a four-way one.
                    if (j % 4 == 0 && (i % 4 == 0))
                    {
                        if (i == 0)
                        {
                            Tiles[j, i] = new Road(num, new Point(j, i), RoadTileType.Tlrb);
                        }
                        else if (i == height - 1)
                        {
                            Tiles[j, i] = new Road(num, new Point(j, i), RoadTileType.Tltr);
                        }
                        else if (j == 0)
                        {
                            Tiles[j, i] = new Road(num, new Point(j, i), RoadTileType.Ttrb);
                        }
                        else if (j == width - 1)
                        {
                            Tiles[j, i] = new Road(num, new Point(j, i), RoadTileType.Tltb);
                        }
                        else
                        {
                            Tiles[j, i] = new Road(num, new Point(j, i), RoadTileType.S4);
                        }
                    }
                    else
                    {
                        // Rows that are multiples of 4 hold horizontal roads. Columns that are
                        // multiples of 4 hold vertical roads, and everything else is a building.
                        if (i % 4 == 0)
                        {
                            Tiles[j, i] = new Road(num, new Point(j, i), RoadTileType.Hor);
                        }
                        else if (j % 4 == 0)
                        {
                            Tiles[j, i] = new Road(num, new Point(j, i), RoadTileType.Ver);
                        }
                        else
                        {
                            Tiles[j, i] = this.getBuildingInit(j, i, num);
                        }
                    }
                }
            }

            // The four corners are overwritten last, so they get corner pieces instead of the T
            // shapes set in the loop, and keep the ids the loop gave them.
            Tiles[0, 0] = new Road(Tiles[0, 0].NodeID, new Point(0, 0), RoadTileType.Crb);
            Tiles[0, height - 1] = new Road(Tiles[0, height - 1].NodeID, new Point(0, height - 1), RoadTileType.Ctr);
            Tiles[width - 1, 0] = new Road(Tiles[width - 1, 0].NodeID, new Point(width - 1, 0), RoadTileType.Clb);
            Tiles[width - 1, height - 1] = new Road(Tiles[width - 1, height - 1].NodeID, new Point(width - 1, height - 1), RoadTileType.Clt);
        }

        /// <summary>
        /// This function will generate a random:
        ///
        /// Building type (weighted distribution)
        /// Building level
        /// </summary>
        /// <param name="x">The x coordinate that we are standing at</param>
        /// <param name="y">The y coordinate that we are standing at</param>
        /// <param name="id">The id assigned to the tile/building</param>
        /// <returns>A randomly created building</returns>
        private Building getBuildingInit(int x, int y, int id)
        {
            BuildingType type;
            // rN falls in the range 0 to 99. This gives Government 10%, Dense residential 30%,
            // Luxury residential 20%, Commercial 20% and General 20%.
            int rN = rand.Next(100);
            if (rN < 10)
            {
                type = BuildingType.Government;
            }
            else if (rN < 40)
            {
                type = BuildingType.Residential_Dense;
            }
            else if (rN < 60)
            {
                type = BuildingType.Residential_Luxury;
            }
            else if (rN < 80)
            {
                type = BuildingType.Commercial;
            }
            else
            {
                type = BuildingType.General;
            }

            // The level is 1, 2 or 3.
            return new Building(id, new Point(x, y), TileTypes.Building, type, this.rand.Next(3) + 1);
        }
    }
}
