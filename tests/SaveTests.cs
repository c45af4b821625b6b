/*
 * Writes a city that has run for a while to a temporary file with Save.saveAs, reads it back
 * through a fresh Save, and compares every tile, person, car, the player, the mayor and the time
 * played. The loaded world is then set going as the game does after loading: routes of moving,
 * visible people are recalculated, and one round of time, car and people updates must change the
 * treasury. Files that are empty or lack the world's parts must make load throw.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using pencilCity;
using Xunit;

namespace Tests
{
    public class SaveTests
    {
        [Fact]
        public void CityRoundTripsThroughTheSaveFile()
        {
            World world = CityTests.NewCity();
            // Runs the first menu action, a tick of time, 200 car and 5 people updates, so the
            // saved state holds cars in motion and people partway through updates.
            world.ActOnMenu(0);
            world.tickTime();
            for (int i = 0; i < 200; i++) world.updateCars();
            for (int i = 0; i < 5; i++) world.updatePeople();
            string file = Path.GetTempFileName();
            new Save(world).saveAs(file);

            Save save = new Save();
            save.load(file);
            World loaded = save.savedWorld;
            File.Delete(file);

            for (int x = 0; x < 17; x++)
                for (int y = 0; y < 17; y++)
                {
                    Tile a = world.GameGrid.Tiles[x, y], b = loaded.GameGrid.Tiles[x, y];
                    Assert.Equal(a.GetType(), b.GetType());
                    Assert.Equal(a.Location, b.Location);
                    // Roads differ only in their image; every other tile is compared as a
                    // Building.
                    if (a is Road) Assert.Equal(((Road)a).RoadImage, ((Road)b).RoadImage);
                    else
                    {
                        Building ba = (Building)a, bb = (Building)b;
                        Assert.Equal(new object[] { ba.TypeOfBuilding, ba.Levels, ba.Money, ba.PlayerOwned, ba.Priority, ba.UpgradeTicker },
                                     new object[] { bb.TypeOfBuilding, bb.Levels, bb.Money, bb.PlayerOwned, bb.Priority, bb.UpgradeTicker });
                        Assert.Equal(ba.Residents, bb.Residents);
                        Assert.Equal(ba.Workers, bb.Workers);
                    }
                }
            Assert.Equal(world.PeopleList.Select(p => new { p.ID, p.LivesAt, p.WorksAt, p.Money, p.LastLoc, p.Moving }),
                         loaded.PeopleList.Select(p => new { p.ID, p.LivesAt, p.WorksAt, p.Money, p.LastLoc, p.Moving }));
            Assert.NotEmpty(loaded.CarList);
            // A car without a route compares as null on both sides.
            Assert.Equal(world.CarList.Select(c => c.CarRoute == null ? null : c.CarRoute.Directions), loaded.CarList.Select(c => c.CarRoute == null ? null : c.CarRoute.Directions));
            Assert.Equal(world.CarList.Select(c => c.PosXY.X + "," + c.PosXY.Y), loaded.CarList.Select(c => c.PosXY.X + "," + c.PosXY.Y));
            Assert.Equal(world.User.Money, loaded.User.Money);
            Assert.Equal(world.User.BuildingsOwned, loaded.User.BuildingsOwned);
            Assert.Equal(new[] { world.CityMayor.Money, world.CityMayor.IncomeTax, world.CityMayor.CarTax },
                         new[] { loaded.CityMayor.Money, loaded.CityMayor.IncomeTax, loaded.CityMayor.CarTax });
            Assert.Equal(world.TimePlayed, loaded.TimePlayed);

            // The game goes on with it, as Game.loadGame installs it.
            foreach (Person p in loaded.PeopleList)
                if (p.Moving && p.Visible) p.calculateRoute(true);
            double treasury = loaded.CityMayor.Money;
            loaded.tickTime();
            for (int i = 0; i < 50; i++) loaded.updateCars();
            loaded.updatePeople();
            // The treasury must move, so the loaded world is live and not just readable.
            Assert.NotEqual(treasury, loaded.CityMayor.Money);
        }

        [Theory]
        [InlineData("")]
        [InlineData("<?xml version=\"1.0\"?><World><CarList/></World>")]
        public void ForeignFileTellsTheCallerItDidNotLoad(string content)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, content);
            Save save = new Save();
            Assert.ThrowsAny<Exception>(() => save.load(file));
            File.Delete(file);
        }
    }
}
