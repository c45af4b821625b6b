namespace pencilCity
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// This is a class for routes between two locations on the grid.
    ///
    /// Both the origin and the destination must be normal road tiles; intersections are not allowed.
    /// </summary>
    public class Route
    {
        // The origin of the route. This is always a "road" tile.
        private Point origin;

        // Getter and setter for variable Origin.
        public Point Origin
        {
            get
            {
                return this.origin;
            }

            set
            {
                this.origin = value;
            }
        }

        // The destination of the route. This is always a "road" tile.
        private Point destination;

        // Getter and setter for variable Destination.
        public Point Destination
        {
            get
            {
                return this.destination;
            }

            set
            {
                this.destination = value;
            }
        }

        // This is the directions that will be calculated by the class. The begining node has to be the start, and the end node has to be the destination.
        private List<Point> directions = new List<Point>();

        // Getter and setter for variable directions.
        public List<Point> Directions
        {
            get
            {
                return this.directions;
            }

            set
            {
                this.directions = value;
            }
        }

        private Random rand = new Random((int)DateTime.Now.Ticks);

        // Getter and setter for variable rand.
        public Random Rand
        {
            get
            {
                return this.rand;
            }

            set
            {
                this.rand = value;
            }
        }

        /// <summary>
        /// This is a constructor for the serialization.
        /// </summary>
        public Route()
        {
        }

        /// <summary>
        /// This is a constructor for the class.
        /// </summary>
        /// <param name="origin">This is the origin of the route.</param>
        /// <param name="destination">This is the destination of the route.</param>
        public Route(Point origin, Point destination)
        {
            this.Origin = origin;
            this.Destination = destination;
            this.calculateRoute();
        }

        /// <summary>
        /// This is a function that calculates a route.
        /// </summary>
        public void calculateRoute()
        {
            // A tile lies on a road when X or Y is a multiple of 4, so a point with neither
            // coordinate divisible by 4 is a building tile. For example, (5,6) is rejected while
            // (5,8) passes.
            if (this.origin.X % 4 != 0 && this.origin.Y % 4 != 0)
            {
                throw new Exception("Origin not a road.");
            }

            // Both coordinates divisible by 4 marks an intersection, such as (4,8); an endpoint
            // there is refused even though it is a road tile.
            if (this.origin.X % 4 == 0 && this.origin.Y % 4 == 0)
            {
                throw new Exception("Origin can not be intersection.");
            }

            if (this.destination.X % 4 != 0 && this.destination.Y % 4 != 0)
            {
                throw new Exception("Destination not a road.");
            }

            if (this.destination.X % 4 == 0 && this.destination.Y % 4 == 0)
            {
                throw new Exception("Destination can not be intersection.");
            }

            // Appends rather than replaces, so calling this again on the same Route adds a second
            // path after the first.
            this.directions.AddRange(this.calcRoute());
        }

        /// <summary>
        /// This is the algorithm for route calculation.
        /// </summary>
        /// <returns>The route calcualted with this algorithm.</returns>
        private List<Point> calcRoute()
        {
            List<Point> route = new List<Point>();

            route.Add(new Point(this.origin.X, this.origin.Y));
            Point current = route[route.Count - 1];
            List<Point> temp;

            // A coin flip picks whether the walk moves along X or along Y first. The two axes then
            // alternate for four legs, which lets a path turn at an intersection and then finish
            // on the destination's road.
            if (this.rand.Next(2) == 0)
            {
                temp = this.adjustX(current);
                if (temp != null)
                {
                    route.AddRange(temp);
                }

                // A null leg adds no points, so the next leg starts from wherever the previous one
                // ended.
                current = route[route.Count - 1];

                temp = this.adjustY(current);
                if (temp != null)
                {
                    route.AddRange(temp);
                }

                current = route[route.Count - 1];

                temp = this.adjustX(current);
                if (temp != null)
                {
                    route.AddRange(temp);
                }

                current = route[route.Count - 1];

                temp = this.adjustY(current);
                if (temp != null)
                {
                    route.AddRange(temp);
                }
            }
            else
            {
                temp = this.adjustY(current);
                if (temp != null)
                {
                    route.AddRange(temp);
                }

                current = route[route.Count - 1];

                temp = this.adjustX(current);
                if (temp != null)
                {
                    route.AddRange(temp);
                }

                current = route[route.Count - 1];

                temp = this.adjustY(current);
                if (temp != null)
                {
                    route.AddRange(temp);
                }

                current = route[route.Count - 1];

                temp = this.adjustX(current);
                if (temp != null)
                {
                    route.AddRange(temp);
                }
            }

            // The origin is always the first element. The last element is the destination only
            // when every leg stayed on road tiles.
            return route;
        }

        /// <summary>
        /// This function returns whether the node is an intersection or not.
        /// </summary>
        /// <param name="pos">This is the pos that we need to check.</param>
        /// <returns>This is if the function is an intersection or not.</returns>
        private bool isInter(Point pos)
        {
            // Intersections sit where both coordinates are multiples of 4, such as (0,0), (4,8)
            // and (8,4).
            if (pos.X % 4 == 0 && pos.Y % 4 == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This function returns whether the node is a road (including intersections) or not.
        /// </summary>
        /// <param name="pos">This is the pos that we need to check.</param>
        /// <returns>This is if the function is a road or not.</returns>
        private bool isRoad(Point pos)
        {
            // This uses OR, unlike isInter, so intersections also count as roads.
            if (pos.X % 4 == 0 || pos.Y % 4 == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This function adjusts the X coordinate to the nearest intersection.
        /// </summary>
        /// <param name="pos">This is the position that the current node is in.</param>
        /// <returns>This is the route necessary to adjust the x coordinate to a point.</returns>
        private List<Point> adjustX(Point pos)
        {
            List<Point> tempList = new List<Point>();
            Point temp = pos;

            // Returning null here, instead of an empty list, means there is nothing left to walk.
            if (temp.X == this.destination.X && temp.Y == this.destination.Y)
            {
                return null;
            }

            if (pos.X < this.destination.X)
            {
                // Stepping stops on reaching the destination or the first intersection at or past
                // its X. From (1,0) toward (6,4), the walk goes (2,0), (3,0), (4,0) and stops at
                // intersection (4,0).
                while (!((temp.X == this.destination.X && temp.Y == this.destination.Y) || (temp.X >= this.destination.X && this.isInter(new Point(temp.X, temp.Y)))))
                {
                    // The leg is abandoned as soon as the next tile is not a road. This drops
                    // every step already gathered in it, not just the last one.
                    if (!this.isRoad(new Point(temp.X + 1, temp.Y)))
                    {
                        return null;
                    }

                    tempList.Add(new Point(temp.X + 1, temp.Y));
                    temp = tempList[tempList.Count - 1];
                }
            }
            else
            {
                // This mirrors the rightward case, using intersections at or left of the
                // destination X.
                while (!((temp.X == this.destination.X && temp.Y == this.destination.Y) || (temp.X <= this.destination.X && this.isInter(new Point(temp.X, temp.Y)))))
                {
                    if (!this.isRoad(new Point(temp.X - 1, temp.Y)))
                    {
                        return null;
                    }

                    tempList.Add(new Point(temp.X - 1, temp.Y));
                    temp = tempList[tempList.Count - 1];
                }
            }

            return tempList;
        }

        /// <summary>
        /// This function adjusts the Y coordinate to the nearest intersection.
        /// </summary>
        /// <param name="pos">This is the position that the current node is in.</param>
        /// <returns>This is the route necessary to adjust the y coordinate to a point.</returns>
        private List<Point> adjustY(Point pos)
        {
            List<Point> tempList = new List<Point>();
            Point temp = pos;

            if (temp.X == this.destination.X && temp.Y == this.destination.Y)
            {
                return null;
            }

            if (pos.Y < this.destination.Y)
            {
                // This is the same rule as adjustX, applied on the Y axis.
                while (!((temp.X == this.destination.X && temp.Y == this.destination.Y) || (temp.Y >= this.destination.Y && this.isInter(new Point(temp.X, temp.Y)))))
                {
                    if (!this.isRoad(new Point(temp.X, temp.Y + 1)))
                    {
                        return null;
                    }

                    tempList.Add(new Point(temp.X, temp.Y + 1));
                    temp = tempList[tempList.Count - 1];
                }
            }
            else
            {
                // This mirrors the upward case, using intersections at or below the destination Y.
                while (!((temp.X == this.destination.X && temp.Y == this.destination.Y) || (temp.Y <= this.destination.Y && this.isInter(new Point(temp.X, temp.Y)))))
                {
                    if (!this.isRoad(new Point(temp.X, temp.Y - 1)))
                    {
                        return null;
                    }

                    tempList.Add(new Point(temp.X, temp.Y - 1));
                    temp = tempList[tempList.Count - 1];
                }
            }

            return tempList;
        }
    }
}
