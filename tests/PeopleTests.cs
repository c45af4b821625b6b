/*
 * Follows one employed person through a working stay: a 17 by 17 world is populated and jobs
 * handed out, then updatePeople is called tick by tick. The first call gives the walker a route
 * ending at the sidewalk spot of its workplace and leaves anyone jobless without a route; each
 * later call moves the route head by one step until the route is cleared on arrival, after which
 * the person waits hidden for 320 ticks before the route home is set.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using pencilCity;
using Xunit;

namespace Tests
{
    public class PeopleTests
    {
        [Fact]
        public void EmployedPeopleWalkToWorkAndStayThere()
        {
            World world = new World(17, 17);
            world.createPopulation();
            world.allocateJobs();
            // Someone whose work lies in another block than home along both axes.
            Person walker = world.PeopleList.First(p => p.WorksAt.X != -1 && p.WorksAt.X / 4 != p.LivesAt.X / 4 && p.WorksAt.Y / 4 != p.LivesAt.Y / 4);
            Person idle = world.PeopleList.FirstOrDefault(p => p.WorksAt.X == -1);

            world.updatePeople();
            Assert.True(walker.Moving);
            Assert.Equal(walker.adjustToSidewalk(walker.WorksAt), walker.PerRoute.Last());
            if (idle != null) Assert.Empty(idle.PerRoute);

            Point last = walker.PerRoute[0];
            for (int tick = 0; tick < 2000 && walker.PerRoute != null; tick++)
            {
                world.updatePeople();
                if (walker.PerRoute == null) break;
                // One pixel a tick along the sidewalk.
                Point next = walker.PerRoute[0];
                Assert.Equal(1, System.Math.Abs(next.X - last.X) + System.Math.Abs(next.Y - last.Y));
                last = next;
            }
            Assert.Null(walker.PerRoute);
            Assert.Equal(walker.adjustToSidewalk(walker.WorksAt), walker.LastLoc);
            Assert.Equal(320, walker.Wait);
            Assert.False(walker.Visible);

            // After the stay at work the walk home begins.
            for (int tick = 0; tick < 320; tick++) world.updatePeople();
            Assert.Equal(walker.adjustToSidewalk(walker.LivesAt), walker.PerRoute.Last());
        }
    }
}
