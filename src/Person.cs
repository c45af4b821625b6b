using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace pencilCity
{
    // Represents a person in PencilCity
    public class Person
    {
        // Random variable.
        private Random rand = new Random((int)DateTime.Now.Ticks);

        // The person's ID.
        private int id;

        // Is the person moving right now?
        private bool moving;

        // Is the person visible to the user?
        private bool visible;

        // The exact point of where the person originated.
        private Point origin;

        // The exact point of where the person would like to go.
        private Point destination;

        // The exact last location that the person was at.
        private Point lastLoc;

        // The route which the person is going to take.
        private List<Point> perRoute = new List<Point>();

        // Exact position of where the person works/lives at.
        private Point livesAt;

        // We keep track of what type of home and work the person has.
        private BuildingType workType;
        private BuildingType homeType;

        // Where the person works at.
        private Point worksAt = new Point(-1, -1);

        // The persons money.
        private double money = DEFAULT_STARTING_MONEY;

        // How many ticks to wait before moving again.
        private int wait = -1;

        /// <summary>
        /// Residents begin with this balance; rent and wages are later subtracted from it or added
        /// to it, and it is allowed to go negative.
        /// </summary>
        private const double DEFAULT_STARTING_MONEY = 1000;

        public Random Rand {
            get { return rand; }
            set { rand = value; }
        }

        public int ID {
            get { return id; }
            set { id = value; }
        }

        public int Wait {
            get { return wait; }
            set { wait = value; }
        }

        public double Money
        {
            get { return money; }
            set { money = value; }
        }

        public bool Moving {
            get { return moving; }
            set { moving = value; }
        }

        public bool Visible {
            get { return visible; }
            set { visible = value; }
        }

        public Point Origin {
            get { return origin; }
            set { origin = value; }
        }

        public Point Destination {
            get { return destination; }
            set { destination = value; }
        }

        public Point LastLoc {
            get { return lastLoc; }
            set { lastLoc = value; }
        }

        /// <summary>
        /// The route is rebuilt from the saved positions after loading (calculateRoute(true)), so
        /// it is left out of the XML.
        /// </summary>
        [XmlIgnore]
        public List<Point> PerRoute {
            get { return perRoute; }
            set { perRoute = value; }
        }

        public Point WorksAt {
            get { return worksAt; }
            set { worksAt = value; }
        }

        public Point LivesAt {
            get { return livesAt; }
            set { livesAt = value; }
        }

        public BuildingType WorkType
        {
            get { return workType; }
            set { workType = value; }
        }

        public BuildingType HomeType
        {
            get { return homeType; }
            set { homeType = value; }
        }

        // We use this for serialization.
        public Person() { }

        public Person(int id)
        {
            this.id = id;
        }

        // Adds a new route to the Person from/to somewhere.
        public void addRoute(Point origin, Point destination)
        {
            // Just double-checking.
            if (origin.X % 4 == 0 || origin.Y % 4 == 0 || destination.X % 4 == 0 || destination.Y % 4 == 0)
                throw new Exception("Invalid person movement data.");

            // okay, add the route.
            this.origin = origin;
            this.destination = destination;

            visible = true;
            moving = true;

            calculateRoute(false);
        }

        // The tick updater for this Person, with reference to the work and home tiles.
        public void updateTick(ref Tile work, ref Tile home)
        {
            // Person.Location enum value, not to be mistaken for Tile.Location.
            Location l;

            // If there is still more to walk, then do so.
            if (perRoute != null && perRoute.Count > 0)
            {
                // The step is removed as it is taken, so Count also tells how many steps remain in
                // the walk.
                lastLoc = perRoute[0];
                perRoute.RemoveAt(0);
            }
            else
            {
                visible = false;
                moving = false;
            }


            // Wait for x ammount of ticks before moving again.
            wait--;

            // Read after the step above, so a route that has just been used up no longer counts as
            // in transit.
            l = whereAmI();

            // Check if we need to create a new route to where we want to go.
            if (l != Location.InTransit)
            {
                // wait is decremented each tick and is set only at arrival; a starting value of -1
                // sends a new person out on the very first tick.
                if (wait <= 0)
                {
                    // When the person has work to go, then go to work, otherwise, go home.
                    getNextDestination(ref work, ref home);
                    // These are set again after addRoute; if getNextDestination returned early
                    // without a job or home, the person still reads as moving.
                    moving = true;
                    visible = true;
                }
            }
            else if (perRoute.Count == 0)
            {
                // Clear the route and start breahing.
                perRoute = null;
                visible = false;
                moving = false;

                // Needs the moving flag cleared just above; otherwise whereAmI would still report
                // InTransit.
                l = whereAmI();
                // Work stays are 320 ticks and home stays 640, so a full cycle spends twice as
                // long at home.
                if (l == Location.AtWork)
                    wait = 320;
                else
                    wait = 640;
            }
        }

        // When the person has arrived at work, then take him home.
        // When the person has gotten home, check to see if it's time to go to work.
        private void getNextDestination(ref Tile work, ref Tile home)
        {
            // Get the person's current location.
            Location l = whereAmI();

            // We must make sure the person has a valid job and home location.
            if (worksAt.X == -1 || livesAt.X == -1)
                return;

            // InTransit matches neither branch, so no route is added in that case.
            if (l == Location.AtHome)
                addRoute(livesAt, worksAt);
            else if (l == Location.AtWork)
                addRoute(worksAt, livesAt);

            // addRoute has already built this route, so it is rebuilt here from the same origin;
            // nothing is loaded (load is false).
            calculateRoute(false); // calculates, but don't load.
        }

        // Pay the rent. The more commercial the business, the more rent is paid.
        public void payRent(ref Tile home, ref double income)
        {
            // Throws InvalidCastException when the home tile is not a Building.
            Building h = (Building)home;
            double rent;

            // Pay the rent and update the home owner's money.
            switch (HomeType)
            {
                // Base rent is then adjusted by ±10 for priority; for example Commercial 30 gives
                // 40 or 20, and General 5 with Decrease_Rent gives -5, which pays the resident.
                case BuildingType.Commercial:
                    rent = 30;

                    // Bonus magnitude.
                    if (h.Priority == BuildingOptions.Increase_Rent)
                        rent += 10;
                    else if (h.Priority == BuildingOptions.Decrease_Rent)
                        rent -= 10;

                    money -= rent;

                    // A player-owned building does not take the rent into its own balance, but the
                    // amount still goes out through income.
                    if (!h.PlayerOwned)
                        h.Money += rent;

                    // income is left unchanged when HomeType matches no case, so the caller's
                    // value passes through.
                    income = rent;
                    break;
                case BuildingType.General:
                    rent = 5;

                    // Bonus magnitude.
                    if (h.Priority == BuildingOptions.Increase_Rent)
                        rent += 10;
                    else if (h.Priority == BuildingOptions.Decrease_Rent)
                        rent -= 10;

                    money -= rent;

                    if (!h.PlayerOwned)
                        h.Money += rent;

                    income = rent;
                    break;
                case BuildingType.Government:
                    rent = 20;

                    // Bonus magnitude.
                    if (h.Priority == BuildingOptions.Increase_Rent)
                        rent += 10;
                    else if (h.Priority == BuildingOptions.Decrease_Rent)
                        rent -= 10;

                    money -= rent;

                    if (!h.PlayerOwned)
                        h.Money += rent;

                    income = rent;
                    break;
                case BuildingType.Residential_Dense:
                    rent = 10;

                    // Bonus magnitude.
                    if (h.Priority == BuildingOptions.Increase_Rent)
                        rent += 10;
                    else if (h.Priority == BuildingOptions.Decrease_Rent)
                        rent -= 10;

                    money -= rent;

                    if (!h.PlayerOwned)
                        h.Money += rent;

                    income = rent;
                    break;
                case BuildingType.Residential_Luxury:
                    rent = 25;

                    // Bonus magnitude.
                    if (h.Priority == BuildingOptions.Increase_Rent)
                        rent += 10;
                    else if (h.Priority == BuildingOptions.Decrease_Rent)
                        rent -= 10;

                    money -= rent;

                    if (!h.PlayerOwned)
                        h.Money += rent;

                    income = rent;
                    break;
            }
        }

        // GEt paid the paycheck
        // We take our work type into consideration when paying out.
        public void getPaid(ref Tile work, ref double income)
        {
            // Throws InvalidCastException when the work tile is not a Building.
            Building h = (Building)work;
            double paycheck;

            switch (WorkType)
            {
                case BuildingType.Commercial:
                    // A cut lowers pay by 5 and a bonus raises it by 10; for example Commercial 50
                    // gives 45 or 60.
                    paycheck = 50;

                    // Bonus magnitude.
                    if (h.Priority == BuildingOptions.Cut_salaries)
                        paycheck -= 5;
                    else if (h.Priority == BuildingOptions.Pay_bonuses)
                        paycheck += 10;

                    money += paycheck;

                    // Expenses are recorded further down even for player-owned buildings, although
                    // Money only changes when the building is not player-owned.
                    if (!h.PlayerOwned)
                        h.Money -= paycheck;

                    income = paycheck;
                    h.Expenses += paycheck;
                    break;
                case BuildingType.General:
                    paycheck = 20;

                    // Bonus magnitude.
                    if (h.Priority == BuildingOptions.Cut_salaries)
                        paycheck -= 5;
                    else if (h.Priority == BuildingOptions.Pay_bonuses)
                        paycheck += 10;

                    money += paycheck;

                    if (!h.PlayerOwned)
                        h.Money -= paycheck;

                    income = paycheck;
                    h.Expenses += paycheck;
                    break;
                case BuildingType.Government:
                    paycheck = 30;

                    // Bonus magnitude.
                    if (h.Priority == BuildingOptions.Cut_salaries)
                        paycheck -= 5;
                    else if (h.Priority == BuildingOptions.Pay_bonuses)
                        paycheck += 10;

                    money += paycheck;

                    if(!h.PlayerOwned)
                        h.Money -= paycheck;

                    income = paycheck;
                    h.Expenses += paycheck;
                    break;
                case BuildingType.Residential_Dense:
                    paycheck = 25;

                    // Bonus magnitude.
                    if (h.Priority == BuildingOptions.Cut_salaries)
                        paycheck -= 5;
                    else if (h.Priority == BuildingOptions.Pay_bonuses)
                        paycheck += 10;

                    money += paycheck;

                    if (!h.PlayerOwned)
                        h.Money -= paycheck;

                    income = paycheck;
                    h.Expenses += paycheck;
                    break;
                case BuildingType.Residential_Luxury:
                    paycheck = 30;

                    // Bonus magnitude.
                    if (h.Priority == BuildingOptions.Cut_salaries)
                        paycheck -= 5;
                    else if (h.Priority == BuildingOptions.Pay_bonuses)
                        paycheck += 10;

                    money += paycheck;

                    if (!h.PlayerOwned)
                        h.Money -= paycheck;

                    income = paycheck;
                    h.Expenses += paycheck;
                    break;
            }
        }
            

        // Where is the person exactly?
        private Location whereAmI()
        {
            // perRoute may be null after arrival, so it is checked before Count.
            if (moving || (perRoute != null && perRoute.Count > 0))
                return Location.InTransit;

            // Tile coordinates times 32 give pixels, so both are compared in the same space as
            // lastLoc. A tie, or a home and work at the same tile, reads as AtWork.
            if (distance(new Vector2(lastLoc.X, lastLoc.Y), new Vector2(livesAt.X * 32, livesAt.Y * 32))
                < distance(new Vector2(lastLoc.X, lastLoc.Y), new Vector2(worksAt.X * 32, worksAt.Y * 32)))
                return Location.AtHome;

            return Location.AtWork;
        }

        // Behold, the added complexity of pencil city.
        // We must convert this "origin" and "destination" (which are actually coordinates)
        // into 2D array coordinates that match the Graph array. We then use an
        // X-Y Search Patterns to find the shortest route, or the closest road extension that
        // we can make.

        // If load == true, then origin is actually the 2D array location.
        public void calculateRoute(bool load)
        {
            // don't calculate if we don't have a valid route.
            if (worksAt.X == -1 || livesAt.X == -1)
                return;

            // First make a new route since we want to overwrite the old one.
            perRoute = new List<Point>();

            // If we are loading, then don't calc where we are going, but where we are atm.
            if (!load) perRoute.Add(adjustToSidewalk(origin));
            else perRoute.Add(adjustToSidewalk(new Point(lastLoc.X / 32, lastLoc.Y / 32)));

            // Now that we have that point to the sidewalk, we can perform our X-Y search.
            Queue<Point> xSearch = adjustX();

            // If we didn't get a route, no need to worry, just continue to the y.
            if (xSearch != null)
                foreach (Point p in xSearch)
                    perRoute.Add(p);

            // Now search for y.
            Queue<Point> ySearch = adjustY();

            // If we didn't get a route, no need to worry, just continue to next X search.
            if (ySearch != null)
                foreach (Point p in ySearch)
                    perRoute.Add(p);

            // Now search for x.
            xSearch = adjustX();

            // If we didn't get a route, no need to worry, just continue to next X search.
            if (xSearch != null)
                foreach (Point p in xSearch)
                    perRoute.Add(p);

            // Now search for y.
            ySearch = adjustY();

            if (ySearch != null)
                foreach (Point p in ySearch)
                    perRoute.Add(p);

            // Now search for x.
            xSearch = adjustX();

            // If we didn't get a route, no need to worry, just continue to next X search.
            if (xSearch != null)
                foreach (Point p in xSearch)
                    perRoute.Add(p);
        }

        // Converts any coordinates to be on the sidewalk.
        public Point adjustToSidewalk(Point p)
        {
            // Route points are pixel positions. Each tile is 32 px, and tile indices divisible by
            // 4 are roads.
            Point adjusted = new Point(p.X * 32, p.Y * 32);

            // Determine which wall section it's closest to and snap it to the sidewalk.
            if (p.X % 4 == 1 && p.Y % 4 == 1)
            {
                adjusted.Y += 14;
                adjusted.X -= 3;
            }
            else if (p.X % 4 == 2 && p.Y % 4 == 1)
            {
                adjusted.Y -= 3;
                adjusted.X += 14;
            }
            else if (p.X % 4 == 3 && p.Y % 4 == 1)
            {
                adjusted.Y += 14;
                adjusted.X += 33;
            }
            else if (p.X % 4 == 1 && p.Y % 4 == 2)
            {
                adjusted.Y += 14;
                adjusted.X -= 3;
            }
            else if (p.X % 4 == 2 && p.Y % 4 == 2)
            {
                adjusted.Y += 14;
                adjusted.X -= 35;
            }
            else if (p.X % 4 == 3 && p.Y % 4 == 2)
            {
                adjusted.Y += 14;
                adjusted.X += 33;
            }
            else if (p.X % 4 == 1 && p.Y % 4 == 3)
            {
                adjusted.Y += 33;
                adjusted.X += 14;
            }
            else if (p.X % 4 == 2 && p.Y % 4 == 3)
            {
                adjusted.Y += 33;
                adjusted.X += 14;
            }
            else if (p.X % 4 == 3 && p.Y % 4 == 3)
            {
                adjusted.Y += 33;
                adjusted.X += 14;
            }

            // If either coordinate is a road index (mod 4 == 0), no case matches and the corner of
            // the tile is returned unchanged.
            return adjusted;
        }

        // Does an X-Y search
        private Queue<Point> adjustX()
        {
            Queue<Point> temp = new Queue<Point>();
            Point dest = adjustToSidewalk(destination);
            // Needs perRoute to hold at least one point; calculateRoute always adds the start
            // before the first search.
            Point last = perRoute.Last();

            // Check if we are already there.
            if (last.X == dest.X && last.Y == dest.Y)
                return temp;

            // Check the direction before calling it, well, the direction is determined here
            // really subtly... yeah...
            if (last.X < dest.X)
            {
                // The loop keeps going past dest until the pixel behind is an intersection, so a
                // turn happens only at road crossings. Any step off the road makes the whole pass
                // return null.
                while (last.X < dest.X || !isInter(new Point(last.X - 1, last.Y)))
                {
                    last.X++;

                    // Check to see if the point is road.
                    if (!isRoad(last))
                        return null;

                    // Push to the queue
                    temp.Enqueue(last);

                    // check to see if we are there.
                    if (last.X == dest.X && last.Y == dest.Y)
                        break;

                }
            }
            else
            {

                // Going left, the check looks 2 px ahead; this mirrors the 1 px look-back used
                // when going right.
                while (last.X > dest.X || !isInter(new Point(last.X + 2, last.Y)))
                {
                    last.X--;

                    // Check to see if the point is road.
                    if (!isRoad(last))
                        return null;

                    // Push to the queue
                    temp.Enqueue(last);

                    // check to see if we are there.
                    if (last.X == dest.X && last.Y == dest.Y)
                        break;

                }
            }

            return temp;
        }

        // Does an Y-X search
        private Queue<Point> adjustY()
        {
            Queue<Point> temp = new Queue<Point>();

            Point dest = adjustToSidewalk(destination);
            Point last = perRoute.Last();

            // check to see if we are already there.
            if (last.X == dest.X && last.Y == dest.Y)
                return temp;

            if (last.Y < dest.Y)
            {
                // Same rule as adjustX, on the Y axis: past dest, it only stops on reaching an
                // intersection.
                while (last.Y < dest.Y || !isInter(new Point(last.X, last.Y - 1)))
                {
                    last.Y++;

                    // Check to see if the point is road.
                    if (!isRoad(last))
                        return null;

                    // Push to the queue
                    temp.Enqueue(last);

                    // check to see if we are there.
                    if (last.X == dest.X && last.Y == dest.Y)
                        break;

                }
            }
            else
            {
                while (last.Y > dest.Y || !isInter(new Point(last.X, last.Y + 2)))
                {
                    last.Y--;

                    // Check to see if the point is road.
                    if (!isRoad(last))
                        return null;

                    // Push to the queue
                    temp.Enqueue(last);

                    // check to see if we are there.
                    if (last.X == dest.X && last.Y == dest.Y)
                        break;

                }
            }

            return temp;
        }

        // Is the current point an intersection?
        private bool isInter(Point pos)
        {
            // 0 = intersection.
            if (pos.X / 32 % 4 == 0 && pos.Y / 32 % 4 == 0)
            {
                return true;
            }

            return false;
        }
        
        // Is the current point a road grid?
        private bool isRoad(Point pos)
        {
            // 0 = road.
            if (pos.X / 32 % 4 == 0 || pos.Y / 32 % 4 == 0)
            {
                return true;
            }

            return false;
        }

        // Distance between two vectors.
        // Makes sure we find the closest building in walking distance to the person.
        private double distance(Vector2 a, Vector2 b)
        {
            return Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2));
        }
    }
}
