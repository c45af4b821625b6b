/*
 * Checks car routing and traffic on the 17 by 17 grid, where a tile lies on a road when its X or Y
 * is a multiple of 4. Routes are made for random tile pairs and walked step by step;
 * World.updateCars is checked for how many cars it adds and for removing cars that finish, while a
 * car close behind another waits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using pencilCity;
using Xunit;

namespace Tests
{
    public class TrafficTests
    {
        [Fact]
        public void RoutesRunAlongRoadsFromOriginToDestination()
        {
            // A fixed seed of 7 makes the 2000 pairs the same on every run.
            Random rand = new Random(7);
            for (int i = 0; i < 2000; i++)
            {
                Point origin = new Point(rand.Next(17), rand.Next(17)), destination = new Point(rand.Next(17), rand.Next(17));
                // Pairs sharing a row or column are skipped, as are pairs for which the car gets
                // no route.
                if (origin.X == destination.X || origin.Y == destination.Y) continue;
                Car car = new Car(0, origin, destination);
                if (car.CarRoute == null) continue;
                List<Point> steps = car.CarRoute.Directions;
                Assert.Equal(car.CarRoute.Origin, steps.First());
                Assert.Equal(car.CarRoute.Destination, steps.Last());
                foreach (Point end in new[] { steps.First(), steps.Last() })
                    Assert.True((end.X % 4 == 0) != (end.Y % 4 == 0), "route end " + end + " is not a plain road");
                for (int s = 1; s < steps.Count; s++)
                {
                    Assert.Equal(1, Math.Abs(steps[s].X - steps[s - 1].X) + Math.Abs(steps[s].Y - steps[s - 1].Y));
                    Assert.True(steps[s].X % 4 == 0 || steps[s].Y % 4 == 0, "step " + steps[s] + " is off the road");
                }
            }
            // Routes from a crossing or to a tile off the road throw: (4, 8) has both coordinates
            // multiples of 4, (5, 6) neither.
            Assert.Throws<Exception>(() => new Route(new Point(4, 8), new Point(1, 0)));
            Assert.Throws<Exception>(() => new Route(new Point(1, 0), new Point(5, 6)));
        }

        [Fact]
        public void UpdateCarsAddsOneCarACallUpToTheTarget()
        {
            World world = CityTests.NewCity();
            // Before any stats the average level is 0, so the target is 50 * (1 - CarTax) = 40.
            int count = 0;
            for (int i = 0; i < 300; i++)
            {
                double income = world.CityMayor.Income;
                world.updateCars();
                Assert.True(world.CarList.Count <= count + 1 && world.CarList.Count <= 40);
                // Each new car raises the mayor's income.
                if (world.CarList.Count > count) Assert.True(world.CityMayor.Income > income);
                count = world.CarList.Count;
            }
            Assert.True(count > 30);
        }

        [Fact]
        public void CarAtTheEndOfItsRouteIsRemovedAndACarCloseBehindWaits()
        {
            World world = CityTests.NewCity();
            world.CityMayor.CarTax = 1; // target 0: no cars of the city's own
            // A route along row 0 from tile (1, 0) to tile (3, 0).
            world.addCar(-1, new Point(1, 0), new Point(3, 0));
            Car ahead = world.CarList[0];
            for (int i = 0; i < 5; i++) world.updateCars();
            Assert.True(ahead.Visible && ahead.Moving);

            world.addCar(-1, new Point(1, 0), new Point(3, 0));
            Car behind = world.CarList[1];
            Vector2 waiting = behind.PosXY;
            world.updateCars();
            // Starting where the first car started, the second stops at once and holds its x, no
            // more than 12 pixels behind.
            Assert.False(behind.Moving);
            Assert.Equal(waiting.X, behind.PosXY.X);
            Assert.True(ahead.PosXY.X - behind.PosXY.X <= 12);

            // 200 updates bound the wait for the first car to reach (3, 0) and be removed; the one
            // behind then moves on.
            for (int i = 0; i < 200 && world.CarList.Contains(ahead); i++) world.updateCars();
            Assert.DoesNotContain(ahead, world.CarList);
            Assert.True(behind.Moving && behind.PosXY.X > waiting.X);
            for (int i = 0; i < 200 && world.CarList.Count > 0; i++) world.updateCars();
            Assert.Empty(world.CarList);

            // Origin and destination on the same tile: the car has arrived and goes.
            world.addCar(-1, new Point(2, 0), new Point(2, 0));
            for (int i = 0; i < 3; i++) world.updateCars();
            Assert.Empty(world.CarList);
        }
    }
}
