using System.Linq;
using Microsoft.Xna.Framework;

namespace pencilCity
{
    // Car class that represents our traffic, that the city can transport.
    public class Car
    {
        // ID of the car. Used for deleting.
        private int id;

        // Where we are on the route.
        private int routePos = 0;

        // Is the car moving still?
        private bool moving;

        // Is the car visible in the world right now?
        private bool visible;

        // The route which the car is going to take.
        private Route carRoute;

        // Exactualy 2D location.
        private Vector2 posXY;

        // Rotation which cars turn in.
        private float rotation = 0;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public int RoutePos
        {
            get { return routePos; }
            set { routePos = value; }
        }

        public bool Moving
        {
            get { return moving; }
            set { moving = value; }
        }

        public bool Visible {
            get { return visible; }
            set { visible = value; }
        }

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public Vector2 PosXY
        {
            get { return posXY; }
            set { posXY = value; }
        }

        public Route CarRoute
        {
            get { return carRoute; }
            set { carRoute = value; }
        }

        // We use this for serialization.
        public Car() { }

        // Constructor of the car object.
        public Car(int id, Point origin, Point destination)
        {
            // Make sure the origin and destination is valid, they have to be on a road.
            if(!isRoad(ref origin))
                origin = adjustToRoad(origin);

            if (!isRoad(ref destination))
                destination = adjustToRoad(destination);

            // Now set the ID
            this.id = id;

            // And now create the route.
            carRoute = new Route(origin, destination);

            // Add one additional to the route so it doesn't crash, since listing 2 nodes is the minimal.
            if (carRoute.Directions.Count == 1)
                carRoute.Directions.Add(carRoute.Directions[0]);

            // Now start the car walker
            routePos = 0;

            // Get the direction we are moving in.
            Direction dir = getDirection();

            // Now set pos; X and Y start at the top left of a Tile, so we want to put
            // this car in the lane of where it is moving.
            if (dir == Direction.Up)
                posXY = new Vector2(origin.X * 32 + 6, origin.Y * 32 + 16);
            else if (dir == Direction.Down)
                posXY = new Vector2(origin.X * 32 + 24, origin.Y * 32 + 16);
            else if (dir == Direction.Left)
                posXY = new Vector2(origin.X * 32 + 16, origin.Y * 32 + 24);
            else if (dir == Direction.Right)
                posXY = new Vector2(origin.X * 32 + 16, origin.Y * 32 + 6);

            // Now moving
            moving = true;

            // Make sure you can see the cars!

            visible = true;

            // Runs one step at once, so a car on a padded one-node route has reached its end
            // as soon as it is built.
            updateTick();
        }

        // Called every tick to move the car.
        public void updateTick()
        {
            if (!moving || !visible)
                return;

            // If we are at the end, then don't move the car and hide it from the world.
            if (routePos == carRoute.Directions.Count - 1)
            {
                visible = false;
                moving = false;
                carRoute = null;
            }
            else
            {
                // Get the direction for the current node and the next node.
                // Current node is where the car is at, the next node says where
                // the car wants to head towards.
                Point curr = carRoute.Directions[routePos];
                Point next = carRoute.Directions[routePos + 1];
                Direction d = getDirection();

                // Then move the car.
                if (d == Direction.Up)
                {
                    rotation = 0;

                    posXY.Y -= 1;

                    // Check for altering the direction.
                    if ((int)(posXY.Y / 32) != curr.Y)
                        routePos++;

                    // Force a fit on the road.
                    posXY.X = carRoute.Directions[routePos].X * 32 + 6;
                }
                else if (d == Direction.Down)
                {
                    rotation = 180;

                    posXY.Y += 1;

                    // Check for altering the direction.
                    if ((int)(posXY.Y / 32) != curr.Y)
                        routePos++;

                    // Force a fit on the road.
                    posXY.X = carRoute.Directions[routePos].X * 32 + 24;
                }
                else if (d == Direction.Right)
                {
                    rotation = 90;

                    posXY.X += 1;

                    // Check for altering the direction.
                    if ((int)(posXY.X / 32) != curr.X)
                        routePos++;

                    // Force a fit on the road.
                    posXY.Y = carRoute.Directions[routePos].Y * 32 + 6;
                }
                else if (d == Direction.Left)
                {
                    rotation = -90;

                    posXY.X -= 1;

                    // Check for altering the direction.
                    if ((int)(posXY.X / 32) != curr.X)
                        routePos++;

                    // Force a fit on the road.
                    posXY.Y = carRoute.Directions[routePos].Y * 32 + 24;
                }
                else if (d == Direction.Turning)
                {
                    // Get where we were and exactly where we want to turn to.
                    Point orig = carRoute.Directions[routePos - 1];

                    // Left Left
                    if (next.Y == orig.Y - 1 && next.X == orig.X - 1 && curr.Y == next.Y)
                    {
                        rotation -= 7.5f;
                        posXY.X -= 0.5f;
                        posXY.Y -= 0.5f;

                        // The cast binds before the division, so the float is truncated before
                        // dividing; it gives the same tile as the straight-line checks for
                        // positive positions.
                        if ((int)posXY.X / 32 != curr.X)
                            routePos++;
                    }
                    // Left right
                    else if (next.Y == orig.Y - 1 && next.X == orig.X + 1 && curr.Y == next.Y)
                    {
                        rotation += 2.5f;
                        posXY.X += 0.75f;
                        posXY.Y -= 0.75f;

                        if ((int)posXY.X / 32 != curr.X)
                            routePos++;
                    }
                    // down down
                    else if (next.Y == orig.Y + 1 && next.X == orig.X - 1 && curr.Y == next.Y)
                    {
                        rotation += 2.75f;
                        posXY.X -= 0.75f;
                        posXY.Y += 0.75f;

                        if ((int)posXY.X / 32 != curr.X)
                            routePos++;
                    }
                    // down right
                    else if (next.Y == orig.Y + 1 && next.X == orig.X + 1 && curr.Y == next.Y)
                    {
                        rotation -= 5.5f;
                        posXY.X += 0.55f;
                        posXY.Y += 0.5f;

                        if ((int)posXY.X / 32 != curr.X)
                            routePos++;
                    }
                    // From up to left
                    else if (next.Y == orig.Y + 1 && next.X == orig.X - 1 && curr.X == next.X)
                    {
                        rotation -= 5.5f;
                        posXY.X -= 0.55f;
                        posXY.Y += 0.5f;

                        if ((int)posXY.Y / 32 != curr.Y)
                            routePos++;
                    }
                    // From up to right
                    else if (next.Y == orig.Y - 1 && next.X == orig.X - 1 && curr.X == next.X)
                    {
                        rotation += 3.5f;
                        posXY.X -= 0.95f;
                        posXY.Y -= 0.95f;

                        if ((int)posXY.Y / 32 != curr.Y)
                            routePos++;
                    }
                    // From bottom to left
                    else if (next.Y == orig.Y + 1 && next.X == orig.X + 1 && curr.X == next.X)
                    {
                        rotation += 2.65f;
                        posXY.X += 0.7f;
                        posXY.Y += 0.75f;

                        if ((int)posXY.Y / 32 != curr.Y)
                            routePos++;
                    }
                    // From bottom to right
                    else if (next.Y == orig.Y - 1 && next.X == orig.X + 1 && curr.X == next.X)
                    {
                        rotation -= 5.75f;
                        posXY.X += 0.5f;
                        posXY.Y -= 0.5f;

                        if ((int)posXY.Y / 32 != curr.Y)
                            routePos++;
                    }
                }
                // A one-node route is padded with a copy of its node, so there is nowhere to
                // drive: step onto the copy, which ends the route.
                else if (curr == next)
                    routePos++;
            }
        }

        // Get the direction this car is currently traveling in.
        public Direction getDirection()
        {
            if (carRoute == null || carRoute.Directions.Count - 1 == routePos)
                return Direction.None;

            Point curr = carRoute.Directions[routePos];
            Point next = carRoute.Directions[routePos + 1];

            // An intersection with a node before it counts as turning when next is one step off
            // from before on either axis, which is true of diagonal moves.
            if (curr.X % 4 == 0 && curr.Y % 4 == 0)
            {
                // Throws when the route begins on an intersection, since there is no node before
                // index 0.
                Point before = carRoute.Directions[routePos - 1];
                if (before.X + 1 == next.X || before.X - 1 == next.X || before.Y + 1 == next.Y || before.Y - 1 == next.Y)
                    return Direction.Turning;
            }
          
            if (curr.Y - 1 == next.Y && curr.X == next.X)
                return Direction.Up;
            else if (curr.Y + 1 == next.Y && curr.X == next.X)
                return Direction.Down;
            else if (curr.Y == next.Y && curr.X + 1 == next.X)
                return Direction.Right;
            else if (curr.Y == next.Y && curr.X - 1 == next.X)
                return Direction.Left;

            return Direction.None;
        }

        // Is the position in the array a road?
        private bool isRoad(ref Point pos)
        {
            // Snap the point to the real array position.
            if (pos.X % 4 == 0 && pos.Y % 4 == 0)
            {
                if (pos.X == 16)
                    pos.X -= 1;
                else
                    pos.X += 1;
            }

            // 0 = road.
            if (pos.X % 4 == 0 || pos.Y % 4 == 0)
            {
                return true;
            }

            return false;
        }

        // Automatically converts any point into a road
        private Point adjustToRoad(Point p)
        {
            // adjusted is a copy, so the intersection branch below changes p and not adjusted;
            // the point returned keeps the intersection.
            Point adjusted = new Point(p.X, p.Y);

            // x% of 1 or 3 = header
            // y% of 1 or 3 = the sidewalk.

            if (p.X % 4 == 1)
                adjusted.X -= 1;
            else if (p.X % 4 == 3)
                adjusted.X += 1;
            else if (p.Y % 4 == 1)
                adjusted.Y -= 1;
            else if (p.Y % 4 == 3)
                adjusted.Y += 1;
            else if (p.X % 4 == 2 && p.Y % 4 == 2)
                adjusted.X += 2;
            else if (p.X % 4 == 0 && p.Y % 4 == 0)
            {
                if (p.X == 15)
                    p.X -= 1;
                else
                    p.X += 1; // Intersection, just move another tile.
            }

            return adjusted;
        }
    }
}
