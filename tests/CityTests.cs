/*
 * Checks the city that World builds for a new game. NewCity makes that city with a fixed call
 * order, and EconomyTests uses it as well. The test walks the 17 by 17 grid and requires several
 * things: roads on each row and column whose index divides by four, homes filled to a capacity set
 * by type and levels, a distinct node ID on every tile, and exactly one building owned by the
 * player.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using pencilCity;
using Xunit;

namespace Tests
{
    public class CityTests
    {
        // The new city as Game.Initialize joins it.
        internal static World NewCity()
        {
            World world = new World(17, 17);
            world.assignBuildingToPlayer();
            world.SelectedTile = new Point(1, 1);
            world.createPopulation();
            world.allocateJobs();
            world.allocateJobs();
            return world;
        }

        [Fact]
        public void NewCityHasRoadsHomesFullAndThePlayersFirstCommercialBuilding()
        {
            World world = NewCity();
            Tile[,] tiles = world.GameGrid.Tiles;
            Building first = null;
            int buildings = 0;
            for (int y = 0; y < 17; y++)
                for (int x = 0; x < 17; x++)
                {
                    bool road = x % 4 == 0 || y % 4 == 0;
                    Assert.Equal(road ? TileTypes.Road : TileTypes.Building, tiles[x, y].TileType);
                    if (road) continue;
                    buildings++;
                    Building b = (Building)tiles[x, y];
                    // Capacity is 5 a level for dense homes, 3 for luxury and 1 for general, and
                    // other types house nobody; a dense home of 2 levels, for example, must hold
                    // 10 residents.
                    int capacity = b.TypeOfBuilding == BuildingType.Residential_Dense ? 5 * b.Levels
                        : b.TypeOfBuilding == BuildingType.Residential_Luxury ? 3 * b.Levels
                        : b.TypeOfBuilding == BuildingType.General ? b.Levels : 0;
                    Assert.Equal(capacity, b.Residents.Count);
                    Assert.All(b.Residents, id => Assert.Equal(new Point(x, y), world.PeopleList[id].LivesAt));
                }
            // Roads at 0, 4, 8, 12 and 16 leave 12 building tiles on each axis, so there are 12 ×
            // 12 = 144 buildings.
            Assert.Equal(144, buildings);
            // 289 is 17 × 17, so no two tiles share a node ID.
            Assert.Equal(289, tiles.Cast<Tile>().Select(t => t.NodeID).Distinct().Count());
            // The player's building is the first commercial one in the array's order (column by column).
            foreach (Tile t in tiles)
                if (first == null && t is Building && ((Building)t).TypeOfBuilding == BuildingType.Commercial) first = (Building)t;
            Assert.True(first.PlayerOwned);
            Assert.Equal(0, first.Money);
            Assert.Equal(new[] { first.Location }, world.User.BuildingsOwned);
            Assert.Equal(1, tiles.Cast<Tile>().OfType<Building>().Count(b => b.PlayerOwned));
        }
    }
}
