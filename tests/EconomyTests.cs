/*
 * Exercises World's economy on a city from CityTests.NewCity: income by building type and
 * priority, wages and rent, upgrades, the buy and upgrade menu, and the periodic statistics. Each
 * test reads balances first and then calls tickTime, payAndGetPaid, updateBuildings or ActOnMenu.
 * It then checks the change against amounts worked out by hand. The helpers return the grid's own
 * Building objects, so the tests change buildings in place through the references they hold.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using pencilCity;
using Xunit;

namespace Tests
{
    public class EconomyTests
    {
        /// <summary>
        /// Enumerates the two-dimensional tile array in its own order and keeps only the Building
        /// tiles.
        /// </summary>
        private static List<Building> buildings(World world)
        {
            return world.GameGrid.Tiles.Cast<Tile>().OfType<Building>().ToList();
        }

        // A building of the type that is not the player's, with workers if any has them.
        private static Building pick(World world, BuildingType type, int skip = 0)
        {
            // Sorting by worker count, most first, and then skipping lets one test take distinct
            // buildings of a type. First throws if there are fewer than skip + 1 of them.
            return buildings(world).Where(b => b.TypeOfBuilding == type && !b.PlayerOwned)
                                   .OrderByDescending(b => b.Workers.Count).Skip(skip).First();
        }

        [Fact]
        public void FirstEconomyTickPaysBuildingsByWorkersTypeAndPriority()
        {
            World world = CityTests.NewCity();
            Building plain = pick(world, BuildingType.Commercial), margin = pick(world, BuildingType.Commercial, 1);
            Building evasive = pick(world, BuildingType.Commercial, 2), general = pick(world, BuildingType.General);
            margin.Priority = BuildingOptions.Increse_profit_margin;
            evasive.Priority = BuildingOptions.Avoid_tax;
            Building owned = buildings(world).Single(b => b.PlayerOwned);
            double userMoney = world.User.Money, treasury = world.CityMayor.Money;
            int govLevels = buildings(world).Where(b => b.TypeOfBuilding == BuildingType.Government).Sum(b => b.Levels);

            world.tickTime();

            // For 4 workers: plain gives 400; margin gives (int)(125 × 4) = 500; evasive gives
            // (int)(100 × 4 × 1.25) = 500. A general building with 4 workers and 2 residents gives
            // 160 + 10 = 170.
            Assert.Equal(100 * plain.Workers.Count, plain.Income);
            Assert.Equal((int)(125.0 * margin.Workers.Count), margin.Income);
            Assert.Equal((int)(100.0 * evasive.Workers.Count * 1.25), evasive.Income);
            Assert.Equal(40 * general.Workers.Count + 5 * general.Residents.Count, general.Income);
            // The player's building banks nothing: its profit goes to the player, who pays its wages.
            Assert.Equal(0, owned.Money);
            // The player gains 100 a worker and pays 50 a worker in wages, so 3 workers net 150.
            Assert.Equal(userMoney + 100 * owned.Workers.Count - 50 * owned.Workers.Count, world.User.Money);
            Assert.Equal(govLevels, world.CityMayor.GovBuildingTotLevel);
            // The treasury gains the mayor's income less 100 per government level. It is compared
            // to six decimal places because money is a double.
            Assert.Equal(treasury + world.CityMayor.Income - 100 * govLevels, world.CityMayor.Money, 6);
            Assert.True(world.CityMayor.Income > 0);

            // Only every seventh tick runs the economy.
            treasury = world.CityMayor.Money;
            world.tickTime();
            Assert.Equal(treasury, world.CityMayor.Money);
        }

        [Fact]
        public void WagesAndRentFollowThePriorities()
        {
            World world = CityTests.NewCity();
            // WorksAt.X of -1 marks someone without a job. This worker's building is commercial
            // and not the player's, so the wage comes out of that building's own money.
            Person worker = world.PeopleList.First(p => p.WorksAt.X != -1 && p.WorkType == BuildingType.Commercial
                && !((Building)world.GameGrid.Tiles[p.WorksAt.X, p.WorksAt.Y]).PlayerOwned);
            Person tenant = world.PeopleList.First(p => p.HomeType == BuildingType.Residential_Dense);
            Building work = (Building)world.GameGrid.Tiles[worker.WorksAt.X, worker.WorksAt.Y];
            Building home = (Building)world.GameGrid.Tiles[tenant.LivesAt.X, tenant.LivesAt.Y];
            // getPaid and payRent take the tile by ref, and a ref argument must be a variable of
            // type Tile, hence these copies.
            Tile workTile = work, homeTile = home;
            double paid = 0;

            // Wage by priority is 50 as usual, 45 with cut salaries and 60 with bonuses. The
            // worker gains and the building loses the same sum, which is also reported through
            // paid.
            foreach (var wage in new[] { new { option = BuildingOptions.Business_as_usual, pay = 50 },
                                         new { option = BuildingOptions.Cut_salaries, pay = 45 },
                                         new { option = BuildingOptions.Pay_bonuses, pay = 60 } })
            {
                work.Priority = wage.option;
                double money = worker.Money, buildingMoney = work.Money;
                worker.getPaid(ref workTile, ref paid);
                Assert.Equal(wage.pay, paid);
                Assert.Equal(money + wage.pay, worker.Money);
                Assert.Equal(buildingMoney - wage.pay, work.Money);
            }
            // Rent by priority is 10 as usual, 20 when increased and 0 when decreased, moved from
            // the tenant's money to the home's.
            foreach (var rent in new[] { new { option = BuildingOptions.Business_as_usual, rent = 10 },
                                         new { option = BuildingOptions.Increase_Rent, rent = 20 },
                                         new { option = BuildingOptions.Decrease_Rent, rent = 0 } })
            {
                home.Priority = rent.option;
                double money = tenant.Money, buildingMoney = home.Money;
                tenant.payRent(ref homeTile, ref paid);
                Assert.Equal(rent.rent, paid);
                Assert.Equal(money - rent.rent, tenant.Money);
                Assert.Equal(buildingMoney + rent.rent, home.Money);
            }

            // The player collects the rent of a home it owns, which banks none of it, and pays the
            // wages at its commercial building.
            home.Priority = BuildingOptions.Business_as_usual;
            home.PlayerOwned = true;
            Building shop = buildings(world).Single(b => b.PlayerOwned && b.TypeOfBuilding == BuildingType.Commercial);
            double homeMoney = home.Money, userMoney = world.User.Money;
            world.payAndGetPaid();
            Assert.Equal(homeMoney, home.Money);
            // With 5 residents and 3 workers, the player takes 50 in rent and pays 150 in wages, a
            // net change of -100.
            Assert.Equal(userMoney + 10 * home.Residents.Count - 50 * shop.Workers.Count, world.User.Money);
        }

        [Fact]
        public void RichBuildingUpgradesAndRisesALevelWhenItsCountdownEnds()
        {
            World world = CityTests.NewCity();
            Building b = pick(world, BuildingType.Government);
            int level = b.Levels;
            // The money is set above 25000 a level plus 7500, with no countdown under way (ticker
            // -1), so the next updateBuildings starts an upgrade.
            b.Money = 25000 * level + 7600;
            b.UpgradeTicker = -1;

            world.updateBuildings();
            // At level 3 the countdown starts at 20. The loop's 19 updates bring it to 1, and the
            // update after that raises the level and resets the ticker to -1.
            Assert.Equal(level * 7 - 1, b.UpgradeTicker);
            Assert.True(b.Money < 8000 + 60 * 3 * level);
            for (int i = 1; i < level * 7 - 1; i++) world.updateBuildings();
            Assert.Equal(level, b.Levels);
            world.updateBuildings();
            Assert.Equal(level + 1, b.Levels);
            Assert.Equal(-1, b.UpgradeTicker);
        }

        [Fact]
        public void MenuBuysAndUpgradesOnlyWithEnoughMoneyAndAsTheTipsSay()
        {
            World world = CityTests.NewCity();
            Building gov = buildings(world).First(x => x.TypeOfBuilding == BuildingType.Government);
            double money = world.User.Money;
            world.SelectedTile = gov.Location;
            // Item 0 buys, but a government building can not be bought, so neither ownership nor
            // money changes.
            world.ActOnMenu(0);
            Assert.False(gov.PlayerOwned);
            Assert.Equal(money, world.User.Money);

            // The building is not the player's, not government, has no countdown running and has
            // too little money to upgrade on its own. The ticker checks below therefore see only
            // upgrades started from the menu.
            Building b = buildings(world).First(x => !x.PlayerOwned && x.TypeOfBuilding != BuildingType.Government && x.UpgradeTicker < 0 && x.Money < 25000 * x.Levels + 7500);
            world.SelectedTile = b.Location;
            // The price is levels squared times 7500; level 2 costs 2 × 15000 × 2 / 2 = 30000. The
            // division is exact because 15000 is even.
            int price = b.Levels * 15000 * b.Levels / 2;

            world.User.Money = price - 1;
            world.ActOnMenu(0);
            Assert.False(b.PlayerOwned);
            Assert.Equal(price - 1, world.User.Money);
            Assert.Single(world.User.BuildingsOwned);

            // The mayor upgrades it while it is the city's; the player can not.
            world.User.Money = price + 15000 * b.Levels;
            // Item 2 is the player's upgrade and does nothing while the city owns the building.
            // Item 1 is the mayor's upgrade: it costs the treasury 25000 a level and starts a
            // countdown of 7 a level less one.
            world.ActOnMenu(2);
            Assert.Equal(price + 15000 * b.Levels, world.User.Money);
            Assert.Equal(-1, b.UpgradeTicker);
            double treasury = world.CityMayor.Money;
            world.ActOnMenu(1);
            Assert.Equal(treasury - 25000 * b.Levels, world.CityMayor.Money);
            Assert.Equal(b.Levels * 7 - 1, b.UpgradeTicker);
            // The treasury is one short of the mayor's cost, so the countdown set above is left as
            // it is.
            world.CityMayor.Money = 25000 * b.Levels - 1;
            world.ActOnMenu(1);
            Assert.Equal(b.Levels * 7 - 1, b.UpgradeTicker);

            // The player holds the price plus 15000 a level, so the purchase leaves exactly 15000
            // a level and sets the building's own money to zero.
            world.ActOnMenu(0);
            Assert.True(b.PlayerOwned);
            Assert.Equal(0, b.Money);
            Assert.Equal(15000 * b.Levels, world.User.Money);
            Assert.Contains(b.Location, world.User.BuildingsOwned);
            // Bought once: buying again charges nothing.
            world.ActOnMenu(0);
            Assert.Equal(15000 * b.Levels, world.User.Money);
            Assert.Equal(2, world.User.BuildingsOwned.Count);

            // Now the player's: the mayor can not upgrade it, the player can.
            world.CityMayor.Money = 25000 * b.Levels;
            world.ActOnMenu(1);
            Assert.Equal(25000 * b.Levels, world.CityMayor.Money);
            world.ActOnMenu(2);
            Assert.Equal(0, world.User.Money);
            // The player's upgrade takes all 15000 a level and sets a countdown twice the mayor's,
            // 14 a level less one.
            Assert.Equal(b.Levels * 14 - 1, b.UpgradeTicker);

            int level = b.Levels;
            // As in the upgrade test, a countdown of T needs T updates to raise the level; at
            // level 2 that is 27.
            for (int i = 0; i < level * 14 - 1; i++) world.updateBuildings();
            Assert.Equal(level + 1, b.Levels);
        }

        [Fact]
        public void StatsAreTakenOnTheFirstTickAndEveryFifth()
        {
            World world = CityTests.NewCity();
            // Snapshots are taken before the first tick, which stores the statistics, so the
            // values must match exactly.
            int employed = world.PeopleList.Count(p => p.WorksAt.X != -1);
            double cash = world.PeopleList.Average(p => p.Money);
            double levels = buildings(world).Sum(b => b.Levels) / 144.0;
            double buildingCash = buildings(world).Sum(b => b.Money) / 144.0;

            world.tickTime();
            Assert.Equal(employed, world.Employed);
            Assert.Equal(cash, world.AvgPersonCash, 6);
            Assert.Equal(levels, world.AvgBuildingLevel, 6);
            Assert.Equal(buildingCash, world.AvgBuildingCash, 6);

            // Ticks 2 to 5 keep the stored values. Tick 6 takes new ones, and by then people's
            // money has changed, which the last assertion relies on.
            for (int i = 0; i < 4; i++) world.tickTime();
            Assert.Equal(cash, world.AvgPersonCash, 6);
            world.tickTime();
            Assert.Equal(world.PeopleList.Average(p => p.Money), world.AvgPersonCash, 6);
            Assert.NotEqual(cash, world.AvgPersonCash);
        }
    }
}
