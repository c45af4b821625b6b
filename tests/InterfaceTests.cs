/*
 * Drives the game's interface pieces directly: the building-use combo list, the right-click menu,
 * the primitive line batch and the sound switch, plus one pass through the game's own mouse
 * handling. A bare XNA Game supplies the content manager that loads the art and, where a test
 * needs one, a graphics device made through GraphicsDeviceManager. Tests that need the full
 * pencilCity.Game create it and reach its non-public fields and methods through reflection,
 * calling Initialize before reading the world and menu it builds. Mouse state is set through
 * non-public static methods of Mouse, so the right press is followed by a release before the game
 * is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using pencilCity;
using WMPLib;
using Xunit;

namespace Tests
{
    // The game's controls, built from its own art as Game builds them.
    public class InterfaceTests
    {
        /// <summary>
        /// Used for its content manager, and in the drawing tests for its graphics device; xUnit
        /// builds this class once per test, so each test gets its own host.
        /// </summary>
        private readonly Microsoft.Xna.Framework.Game host = new Microsoft.Xna.Framework.Game();

        public InterfaceTests()
        {
            // Asset names given to load are resolved inside this folder.
            host.Content.RootDirectory = "Content";
        }

        private Texture2D load(string name)
        {
            return host.Content.Load<Texture2D>(name);
        }

        // As Game.populateUsageList builds it, for the building panel at (575, 418).
        private ComboList usageList()
        {
            List<string> uses = new List<string>();
            // Casting 0 to 6 gives the seven options in enum order, so row k of the list holds the
            // option whose value is k; underscores become spaces for display.
            for (int i = 0; i < 7; i++)
                uses.Add(((BuildingOptions)i).ToString().Replace("_", " "));
            Texture2D combo = load("comboList"), open = load("comboListOpen");
            SpriteFont font = host.Content.Load<SpriteFont>("fontImport");
            // The list's top-left is the panel corner shifted by (50, 45), giving (625, 463),
            // which every click position below is measured from.
            return new ComboList(uses, ref combo, ref open, ref font, new Vector2(575 + 50, 418 + 45));
        }

        [Fact]
        public void PriorityListOpensOnItsBoxAndSelectsTheRowClicked()
        {
            Texture2D panel = load("info"), open = load("comboListOpen");
            // Game hands the list only clicks inside the building panel, so the open list lies in it.
            Assert.True(625 + open.Width <= 575 + panel.Width && 463 + open.Height <= 418 + panel.Height);
            // Seven equal rows share the open image's height; for an 84-pixel image a row is 12
            // pixels and the second row's middle is at 463 + 12 + 6 = 481.
            int row = open.Height / 7;

            ComboList list = usageList();
            // Without this the list ignores clicks, as the next test shows.
            list.Enabled = true;
            // The first click lands on the closed box and opens the list; the second picks row 1.
            list.Click(new Vector2(630, 465));
            list.Click(new Vector2(630, 463 + row + row / 2));
            Assert.Equal(BuildingOptions.Increse_profit_margin, (BuildingOptions)list.SelectedItem);

            // Closed again: the same row's place is no longer part of the list.
            list.Click(new Vector2(630, 463 + 5 * row + row / 2));
            Assert.Equal(1, list.SelectedItem);

            // A click outside the open list closes it and keeps the selection.
            list.Click(new Vector2(630, 465));
            // (590, 540) is left of the open list, which starts at x 625.
            list.Click(new Vector2(590, 540));
            list.Click(new Vector2(630, 463 + 5 * row + row / 2));
            Assert.Equal(1, list.SelectedItem);
        }

        [Fact]
        public void DisabledPriorityListIgnoresClicks()
        {
            ComboList list = usageList();
            // Enabled is never set, so both clicks below, one on the box and one at the last row's
            // middle for a 12-pixel row, must leave this choice in place.
            list.SelectedItem = (int)BuildingOptions.Avoid_tax;
            list.Click(new Vector2(630, 465));
            list.Click(new Vector2(630, 463 + 6 * 12 + 6));
            Assert.Equal(BuildingOptions.Avoid_tax, (BuildingOptions)list.SelectedItem);
        }

        [Fact]
        public void RightClickMenuBuysTheBuildingUnderIt()
        {
            World world = CityTests.NewCity();
            // A building the player can still buy: not already owned and not a government one.
            Building building = world.GameGrid.Tiles.Cast<Tile>().OfType<Building>().First(b => !b.PlayerOwned && b.TypeOfBuilding != BuildingType.Government);
            Point tile = building.Location;
            double money = world.User.Money;

            // As populateClickMenu, then a right press on the tile's pixel.
            RightClickMenu menu = new RightClickMenu();
            menu.addMenuItem(load("buy"), load("buyS"), new Vector2(-15, -50));
            menu.addMenuItem(load("upMayor"), load("upMayorS"), new Vector2(-50, 0));
            menu.addMenuItem(load("upUser"), load("upUserS"), new Vector2(18, 0));
            menu.setMenuLocation(new Vector2(0, 0));
            // Tiles are 32 pixels, so the centre of tile (3, 2) would be (112, 80).
            Point pixel = new Point(tile.X * 32 + 16, tile.Y * 32 + 16);
            // Forty pixels up lands on the buy button, placed at (-15, -50) from the menu point;
            // forty down lands on no button.
            Point overBuy = new Point(pixel.X, pixel.Y - 40), overNothing = new Point(pixel.X, pixel.Y + 40);
            // The purchase at the end acts on this tile.
            world.SelectedTile = tile;
            menu.setMenuLocation(new Vector2(pixel.X, pixel.Y));

            // While the menu is closed even a click on a button returns -1.
            Assert.Equal(-1, menu.click(overBuy));
            menu.Open = true;
            Assert.Equal(-1, menu.click(overNothing));
            // Twenty right and five down falls on the third button, at offset (18, 0), so the
            // index is 2.
            Assert.Equal(2, menu.click(new Point(pixel.X + 20, pixel.Y + 5)));
            // Acting on -1 must change nothing: the building stays unowned and the player's money
            // is unchanged.
            world.ActOnMenu(menu.click(overNothing));
            Assert.False(building.PlayerOwned);
            Assert.Equal(money, world.User.Money);

            GraphicsDeviceManager graphics = new GraphicsDeviceManager(host);
            graphics.ApplyChanges();
            // Drawing needs the real device made just above; with the mouse over the buy button
            // drawMenu reports index 0.
            Assert.Equal(0, menu.drawMenu(new SpriteBatch(host.GraphicsDevice), overBuy));
            world.ActOnMenu(menu.click(overBuy));
            Assert.True(building.PlayerOwned);
            // The price grows with the square of the levels: two levels cost 2 * 15000 * 2 / 2 =
            // 30000.
            Assert.Equal(money - building.Levels * 15000 * building.Levels / 2, world.User.Money);
            Assert.Contains(tile, world.User.BuildingsOwned);
        }

        [Fact]
        public void RightClickOffTheMapSelectsNoTileAndOpensNoMenu()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            using (pencilCity.Game game = new pencilCity.Game())
            {
                BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance, set = BindingFlags.NonPublic | BindingFlags.Static;
                // Initialize must run first so the fields read next hold the world and menu the
                // game uses.
                typeof(pencilCity.Game).GetMethod("Initialize", flags).Invoke(game, null);
                World world = (World)typeof(pencilCity.Game).GetField("worldControl", flags).GetValue(game);
                RightClickMenu menu = (RightClickMenu)typeof(pencilCity.Game).GetField("clickMenu", flags).GetValue(game);

                // A right press on the city panel, right of the 17 map tiles, then its release.
                typeof(Mouse).GetMethod("Move", set).Invoke(null, new object[] { 560, 40 });
                typeof(Mouse).GetMethod("SetButton", set).Invoke(null, new object[] { System.Windows.Forms.MouseButtons.Right, ButtonState.Pressed });
                typeof(pencilCity.Game).GetMethod("checkMouseInput", flags).Invoke(game, null);
                // 17 tiles of 32 pixels end at x 544, so x 560 hits no tile and the selected tile
                // is (1, 1) afterwards.
                Assert.Equal(new Point(1, 1), world.SelectedTile);
                Assert.False(menu.Open);
                // The button is held in the static Mouse state, so it is released and the release
                // handled before the game is disposed.
                typeof(Mouse).GetMethod("SetButton", set).Invoke(null, new object[] { System.Windows.Forms.MouseButtons.Right, ButtonState.Released });
                typeof(pencilCity.Game).GetMethod("checkMouseInput", flags).Invoke(game, null);
            }
        }

        [Fact]
        public void PrimitiveBatchDrawsALineOnTheDevice()
        {
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(host);
            // The back buffer is 64 by 48, matching the frame array read back below.
            graphics.PreferredBackBufferWidth = 64;
            graphics.PreferredBackBufferHeight = 48;
            graphics.ApplyChanges();
            GraphicsDevice device = host.GraphicsDevice;
            device.Clear(Color.White);

            PrimitiveBatch batch = new PrimitiveBatch(device);
            // LineList takes vertices in pairs, each pair one segment.
            batch.Begin(PrimitiveType.LineList);
            batch.AddVertex(new Vector2(8, 10), Color.Black);
            batch.AddVertex(new Vector2(40, 10), Color.Black);
            batch.End();

            Color[] frame = new Color[64 * 48];
            device.GetBackBufferData(frame);
            for (int y = 0; y < 48; y++)
                for (int x = 0; x < 64; x++)
                {
                    // Pixels 9 to 39 on row 10 must be dark; within one pixel of the line and its
                    // ends nothing is checked, so either rounding of the end points passes, and
                    // every other pixel must keep the white clear.
                    bool onLine = y == 10 && x >= 9 && x <= 39;
                    bool nearLine = Math.Abs(y - 10) <= 1 && x >= 7 && x <= 41;
                    if (onLine) Assert.True(frame[y * 64 + x].R < 128, "pixel (" + x + "," + y + ") not drawn");
                    else if (!nearLine) Assert.Equal(255, frame[y * 64 + x].R);
                }
        }

        [Fact]
        public void SoundOnHandsAnAudioTrackToThePlayer()
        {
            // Game reads "audio" from the working directory; the start command runs beside the program.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            using (pencilCity.Game game = new pencilCity.Game())
            {
                BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                // The player the game created; its play state is read straight from it.
                WindowsMediaPlayerClass player = (WindowsMediaPlayerClass)typeof(pencilCity.Game).GetField("soundPlayer", flags).GetValue(game);
                MethodInfo playRandomTrack = typeof(pencilCity.Game).GetMethod("playRandomTrack", flags);

                // With soundOn false the call leaves the player in its undefined state.
                playRandomTrack.Invoke(game, null);
                Assert.Equal(WMPPlayState.wmppsUndefined, player.IWMPPlayer2_get_playState());
                // Turning the non-public switch on makes the same call start a track.
                typeof(pencilCity.Game).GetField("soundOn", flags).SetValue(game, true);
                playRandomTrack.Invoke(game, null);
                Assert.Equal(WMPPlayState.wmppsPlaying, player.IWMPPlayer2_get_playState());
            }
        }
    }
}
