/*
 * Runs a city simulation game on XNA. It builds a 17×17 tile world, advances it on timers, reads
 * mouse and keyboard, and draws the map, cars, people and side panels in an 800×600 window. Update
 * reads input first and then, unless paused, counts down three timers: car movement every 0.05 s,
 * people every 0.1 s, and a one-second world clock with a music check. Draw layers the background
 * and info panels, then the tile map, each car and person, and finally the right-click menu with
 * its hint text. Mouse clicks are routed by pixel region to tile selection, tax and priority
 * changes, or the sound, pause, save, load and link captions. The selected tile is shared state
 * that the panels and menu hints read as a Building, so every assignment of it stores a non-road
 * tile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Reflection;
using WMPLib;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace pencilCity
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Reads the running assembly's version each time it is accessed; Initialize puts it in the
        /// window title.
        /// </summary>
        public string AssemblyVersion { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Used only by drawPoint and drawLine for line primitives.
        /// </summary>
        PrimitiveBatch primitiveBatch;
        SpriteFont font;
        /// <summary>
        /// Last mouse snapshot; both checkMouseInput and Draw overwrite it, so each works from a
        /// fresh state.
        /// </summary>
        MouseState mouseState;
        /// <summary>
        /// Latches that remember a button was down in an earlier frame, so actions fire once on
        /// release rather than on every frame the button is held.
        /// </summary>
        bool mouseDownLeft = false;
        bool mouseDownRight = false;
        /// <summary>
        /// Music player; its volume is set to 50 at start-up and again each time a new track is
        /// chosen.
        /// </summary>
        WindowsMediaPlayerClass soundPlayer = new WindowsMediaPlayerClass();
        /// <summary>
        /// The fixed seed 256 makes the sequence of randomly chosen tracks repeat from run to run.
        /// </summary>
        Random rand = new Random(256);

        Texture2D backgroundTexture;
        /// <summary>
        /// Indexed by a Road tile's RoadImage value cast to int; LoadContent fills all 11 slots out
        /// of order, so each slot must match the enum value for that road shape.
        /// </summary>
        Texture2D[] roadsTexture;
        /// <summary>
        /// Indexed by a Building's TypeOfBuilding value cast to int, slots 0 to 4.
        /// </summary>
        Texture2D[] buildingTexture;
        Texture2D carTexture;
        Texture2D personTexture;
        Texture2D infoBaloonTexture;
        Texture2D comboTexture;
        Texture2D comboOpenTexture;
        Texture2D useTexture;
        Texture2D peopleTexture;
        Texture2D moneyTexture;
        Texture2D constructionTexture;
        Texture2D playerOwnedTexture;
        Texture2D increaseTexture;
        Texture2D decreaseTexture;
        Texture2D buyBuildingTexture;
        Texture2D upgradeMayorTexture;
        Texture2D upgradePlayerTexture;
        Texture2D buyBuildingSTexture;
        Texture2D upgradeMayorSTexture;
        Texture2D upgradePlayerSTexture;


        ComboList buildingUsage;
        /// <summary>
        /// Its item order fixes the indices 0, 1 and 2 that drawMenuTip and ActOnMenu receive.
        /// </summary>
        RightClickMenu clickMenu;

        /// <summary>
        /// Screen positions of the four info panels, stacked in the column right of the 512-px map;
        /// click hit boxes and tooltips are computed relative to these.
        /// </summary>
        private static Vector2 buildingInfoOffset = new Vector2(575, 418);
        private static Vector2 globalInfoOffset = new Vector2(575, 10);
        private static Vector2 mayorInfoOffset = new Vector2(575, 145);
        private static Vector2 personalInfoOffset = new Vector2(575, 280);

        /// <summary>
        /// Countdown timers in seconds, decremented by frame time in Update and reset in
        /// actOnTimers. The car timer starts at 0.5 s, so the first car step waits longer than the
        /// 0.05 s interval used afterwards.
        /// </summary>
        double carTicker = 0.50;
        double secondTicker = 1;
        double personTicker = 1;

        bool showGridCoords = false;
        bool showCarIDs = false;
        /// <summary>
        /// Key latches for G and I, so each toggle flips once per press and release.
        /// </summary>
        bool keyIDown = false;
        bool keyGDown = false;
        /// <summary>
        /// Sound starts off, so playRandomTrack returns at once until the user turns it on.
        /// </summary>
        bool soundOn = false;
        bool paused = false;


        /// <summary>
        /// Replaced in Initialize by a sized world and again by loadGame; all drawing and input
        /// code reads the world through this field.
        /// </summary>
        World worldControl = new World();

        /// <summary>
        /// Both dialogs are shown with ShowDialog from checkMouseInput, which is modal, so Update
        /// does not return until the dialog closes.
        /// </summary>
        SaveFileDialog sfdSave = new SaveFileDialog();
        OpenFileDialog ofdOpen = new OpenFileDialog();
        

        public Game()
        {
            // Created in the constructor so XNA can set up the graphics device before Initialize
            // runs.
            graphics = new GraphicsDeviceManager(this);
            // The asset names passed to Content.Load in LoadContent are relative to this folder.
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            Window.Title = "pencilCity (" + AssemblyVersion + ")";
            // The fixed 800×600 back buffer is what all the hard-coded panel, caption and hit-box
            // positions assume.
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 600;
            graphics.ApplyChanges();

            IsMouseVisible = true;
            IsFixedTimeStep = true;
            // With a fixed time step, ElapsedGameTime equals this target of 1000 ticks (0.1 ms),
            // and the tickers subtract that value, so the simulation pace follows game time rather
            // than the raw update count.
            base.TargetElapsedTime = new TimeSpan(1000);

            // 17×17 tiles, matching the hard-coded loops in drawMainMap.
            worldControl = new World(17, 17);
            worldControl.assignBuildingToPlayer();
            // Tile (1, 1) is a building, because neither coordinate is a multiple of 4.
            worldControl.SelectedTile = new Point(1, 1);
            // Jobs are allocated only after the population exists.
            worldControl.createPopulation();
            worldControl.allocateJobs();
            worldControl.allocateJobs();
            // Built here before base.Initialize, while the combo textures and font are not yet
            // loaded; LoadContent rebuilds it once they are.
            populateUsageList();

            // In XNA this call triggers LoadContent, so everything above runs before any content
            // exists.
            base.Initialize();

            soundPlayer.volume = 50;
            // Has no effect at start-up, because soundOn is still false here.
            playRandomTrack();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            primitiveBatch = new PrimitiveBatch(graphics.GraphicsDevice);

            backgroundTexture = Content.Load<Texture2D>("background");            
            // Slots are filled out of order; each index is the RoadImage value that selects that
            // texture.
            roadsTexture = new Texture2D[11];
            roadsTexture[0] = Content.Load<Texture2D>("roads\\rdVer");
            roadsTexture[1] = Content.Load<Texture2D>("roads\\rdHor");
            roadsTexture[9] = Content.Load<Texture2D>("roads\\rdClb");
            roadsTexture[6] = Content.Load<Texture2D>("roads\\rdClt");
            roadsTexture[8] = Content.Load<Texture2D>("roads\\rdCrb");
            roadsTexture[7] = Content.Load<Texture2D>("roads\\rdCtr");
            roadsTexture[10] = Content.Load<Texture2D>("roads\\rdS4");
            roadsTexture[4] = Content.Load<Texture2D>("roads\\rdTlrb");
            roadsTexture[5] = Content.Load<Texture2D>("roads\\rdTltb");
            roadsTexture[2] = Content.Load<Texture2D>("roads\\rdTltr");
            roadsTexture[3] = Content.Load<Texture2D>("roads\\rdTtrb");

            buildingTexture = new Texture2D[5];
            buildingTexture[0] = Content.Load<Texture2D>("buildings\\buCom");
            buildingTexture[3] = Content.Load<Texture2D>("buildings\\buGov");
            buildingTexture[2] = Content.Load<Texture2D>("buildings\\buResDense");
            buildingTexture[1] = Content.Load<Texture2D>("buildings\\buResLux");
            buildingTexture[4] = Content.Load<Texture2D>("buildings\\buNone");
            // Overlay drawn on top of buildings the player owns.
            playerOwnedTexture = Content.Load<Texture2D>("buildings\\buOwn");

            font = Content.Load<SpriteFont>("fontImport");
            carTexture = Content.Load<Texture2D>("car");
            personTexture = Content.Load<Texture2D>("2x2");

            infoBaloonTexture = Content.Load<Texture2D>("info");
            comboTexture = Content.Load<Texture2D>("comboList");
            comboOpenTexture = Content.Load<Texture2D>("comboListOpen");
            useTexture = Content.Load<Texture2D>("use");
            peopleTexture = Content.Load<Texture2D>("people");
            moneyTexture = Content.Load<Texture2D>("money");
            constructionTexture = Content.Load<Texture2D>("construction");
            increaseTexture = Content.Load<Texture2D>("increase");
            decreaseTexture = Content.Load<Texture2D>("decrease");

            buyBuildingTexture = Content.Load<Texture2D>("buy");
            upgradeMayorTexture = Content.Load<Texture2D>("upMayor");
            upgradePlayerTexture = Content.Load<Texture2D>("upUser");
            buyBuildingSTexture = Content.Load<Texture2D>("buyS");
            upgradeMayorSTexture = Content.Load<Texture2D>("upMayorS");
            upgradePlayerSTexture = Content.Load<Texture2D>("upUserS");


            // Rebuilds the combo now that its textures and font exist; the click menu is built
            // here too because it needs the button textures.
            populateUsageList();
            populateClickMenu();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            //key events
            checkKeyboardInput();
            
            //mouse events
            checkMouseInput();

            // While paused, input is still read, so the resume caption can be clicked, but the
            // timers do not count down and the world does not advance.
            if (paused) return;

            carTicker -= gameTime.ElapsedGameTime.TotalSeconds;
            secondTicker -= gameTime.ElapsedGameTime.TotalSeconds;
            personTicker -= gameTime.ElapsedGameTime.TotalSeconds;

            // Runs after the countdowns are reduced, so a timer reaching zero in this frame acts
            // in this same frame.
            actOnTimers();

            // Also skipped while paused, so any registered game components stop updating as well.
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.CornflowerBlue);            

            // Fresh mouse position for hover highlighting and for the right-click menu.
            mouseState = Mouse.GetState();

            // First batch: background and all side panels. The map, cars and people follow with
            // their own Begin/End pairs so they cover the background, and the menu batch comes
            // last so it sits on top.
            spriteBatch.Begin();
            spriteBatch.Draw(backgroundTexture,
                             new Vector2(0, 0),
                             Microsoft.Xna.Framework.Color.White);
            drawBuildingInfo();
            drawGlobalInfo();
            drawMayorInfo();
            drawUserInfo();
            drawMenuItems(mouseState);
            drawToolTip(mouseState);
            spriteBatch.End();

            drawMainMap();
            

            // Each car and person call opens and closes its own sprite batch, so this must run
            // outside any open batch.
            foreach (Car c in worldControl.CarList)
            {
                if (c.Visible) drawCar(c);
            }
            foreach (Person per in worldControl.PeopleList)
            {
                if (per.Visible) drawPerson(per);
            }
            spriteBatch.Begin();
            // The int returned by drawMenu selects which hint drawMenuTip shows (0 buy, 1 mayor
            // upgrade, 2 personal upgrade); negative values show none.
            drawMenuTip(clickMenu.drawMenu(spriteBatch, new Point(mouseState.X, mouseState.Y)));
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Builds the priority combo from the first seven BuildingOptions values, with underscores
        /// turned into spaces for display; a value named A_B shows as "A B". Each item's index
        /// equals its enum value, which is how Priority is read and written. The combo sits 50 px
        /// right of and 45 px below the building panel's corner.
        /// </summary>
        private void populateUsageList()
        {
            List<string> uses = new List<string>();
            for (int i = 0; i < 7; i++)
                uses.Add(((BuildingOptions)i).ToString().Replace("_", " ")); 
            buildingUsage = new ComboList(uses, ref comboTexture, ref comboOpenTexture, ref font, new Vector2(buildingInfoOffset.X + 50, buildingInfoOffset.Y + 45));
        }

        private void populateClickMenu()
        {
            clickMenu = new RightClickMenu();
            // Offsets are relative to the click point: buy above it, mayor upgrade to the left,
            // personal upgrade to the right.
            clickMenu.addMenuItem(buyBuildingTexture, buyBuildingSTexture, new Vector2(-15, -50));    //0
            clickMenu.addMenuItem(upgradeMayorTexture, upgradeMayorSTexture, new Vector2(-50, 0));     //1
            clickMenu.addMenuItem(upgradePlayerTexture, upgradePlayerSTexture, new Vector2(18, 0));    //2
            clickMenu.setMenuLocation(new Vector2(0, 0));
        }

        /// <summary>
        /// Each countdown is reset to its interval rather than having the interval added, so a long
        /// frame still gives only one step and the leftover time is dropped. Cars step every 0.05 s
        /// and people every 0.1 s; the one-second tick advances world time and restarts music once
        /// the current track has stopped.
        /// </summary>
        private void actOnTimers()
        {
            // do every 0.05s
            if (carTicker <= 0)
            {
                // 0.05f is a float literal widened to double, so the stored interval is very close
                // to, but not exactly, 0.05.
                carTicker = 0.05f;
                worldControl.updateCars();
            }
            // do every 1s
            if (secondTicker <= 0)
            {
                secondTicker = 1.0;
                if (soundOn) playRandomTrack();
                worldControl.tickTime();
            }
            // do every 0.1s
            if (personTicker <= 0)
            {
                personTicker = 0.1f;
                worldControl.updatePeople();
            }
        }

        /// <summary>
        /// Right button: on the first pressed frame, selects the tile under the cursor and
        /// positions and opens the menu; on release, passes the menu's chosen index to the world
        /// and closes the menu. Left button: records the press, then on release runs one action
        /// chosen by pixel region. The region checks run in order, so the first match wins.
        /// Left-button handling runs only in frames where the right button is not pressed.
        /// </summary>
        private void checkMouseInput()
        {
            mouseState = Mouse.GetState();
            if (mouseState.RightButton == ButtonState.Pressed)
            {
                if (!mouseDownRight)
                {
                    // Tiles are 32 px, and every fourth row and column (0, 4, 8, 12, 16) is road;
                    // only non-road tiles on the map can be selected. Example: pixel (100, 40)
                    // gives tile (3, 1), a building.
                    Point temp = new Point(mouseState.X / 32, mouseState.Y / 32);
                    // The map spans 0 to 512 px; pixel 512 itself gives tile 16, a road, so it is
                    // never selected.
                    bool onMap = mouseState.X >= 0 && mouseState.X <= 512 && mouseState.Y >= 0 && mouseState.Y <= 512;
                    if (onMap && !((temp.X % 4 == 0) || (temp.Y % 4 == 0))) //roads
                    {
                        worldControl.SelectedTile = temp;
                        populateUsageList();
                    }
                    clickMenu.setMenuLocation(new Vector2(mouseState.X, mouseState.Y));
                    // The menu only opens over building tiles of the map; its location is still
                    // moved for other clicks but it stays closed.
                    if (onMap && !((mouseState.X / 32 % 4 == 0) || (mouseState.Y / 32 % 4 == 0))) clickMenu.Open = true;
                }
                // Set on every pressed frame; the selection and menu opening above only run on the
                // first one.
                mouseDownRight = true;
            }
            else
            {
                // The latch makes the release act once per right click; ActOnMenu receives
                // whatever index click returns for the release point.
                if (mouseState.RightButton == ButtonState.Released && mouseDownRight)
                {
                    worldControl.ActOnMenu(clickMenu.click(new Point(mouseState.X, mouseState.Y)));
                    mouseDownRight = false;
                    clickMenu.Open = false;
                }
                else if (mouseState.LeftButton == ButtonState.Pressed && mouseState.X >= 0 && mouseState.X <= 800 && mouseState.Y >= 0 && mouseState.Y <= 600)
                {
                    // Only records the press; the action runs on release, so holding the button
                    // does not repeat it.
                    mouseDownLeft = true;
                }
                else if (mouseState.LeftButton == ButtonState.Released && mouseDownLeft)
                {
                    mouseDownLeft = false;
                    // see if the mouse is colliding with the website link
                    if (mouseState.X >= 710 && mouseState.X <= 800 && mouseState.Y >= 580 && mouseState.Y <= 600)
                        startProcess("http://studio.example/");
                    else if (mouseState.X >= 650 && mouseState.X <= 700 && mouseState.Y >= 580 && mouseState.Y <= 600)
                    {
                        // Turning sound on resumes the player; when it reports stopped or
                        // undefined, the one-second timer picks a track through playRandomTrack.
                        soundOn = !soundOn;
                        if (!soundOn)
                            soundPlayer.pause();
                        else
                            soundPlayer.play();

                    }
                    else if (mouseState.X >= 0 && mouseState.X <= 512 && mouseState.Y >= 0 && mouseState.Y <= 512)
                    {
                        // Same rule as right-click selection: 32-px tiles, and rows or columns
                        // divisible by 4 are roads that are ignored.
                        Point temp = new Point(mouseState.X / 32, mouseState.Y / 32);
                        if (!((temp.X % 4 == 0) || (temp.Y % 4 == 0))) //roads
                        {
                            worldControl.SelectedTile = temp;
                            // Rebuilt for the new tile; drawBuildingInfo then sets its selected
                            // item from the tile's Priority on the next frame.
                            populateUsageList();
                        }
                    }
                    else if (mouseState.X >= 580 && mouseState.X <= 640 && mouseState.Y >= 580 && mouseState.Y <= 600)
                    {
                        sfdSave.Filter = "XML files (*.xml)|*.xml";
                        // AddExtension appends the .xml extension when the user types a name
                        // without one.
                        sfdSave.AddExtension = true;
                        if (sfdSave.ShowDialog() == DialogResult.OK)
                        {
                            saveGame(sfdSave.FileName);
                        }
                    }
                    else if (mouseState.X >= 510 && mouseState.X <= 560 && mouseState.Y >= 580 && mouseState.Y <= 600)
                    {
                        ofdOpen.Filter = "XML files (*.xml)|*.xml";
                        if (ofdOpen.ShowDialog() == DialogResult.OK)
                        {
                            loadGame(ofdOpen.FileName);
                        }
                    }
                    else if (mouseState.X >= buildingInfoOffset.X && mouseState.X <= buildingInfoOffset.X + infoBaloonTexture.Width && mouseState.Y >= buildingInfoOffset.Y && mouseState.Y <= buildingInfoOffset.Y + infoBaloonTexture.Height)
                    {
                        // Click lets the combo change its selection; the selected index is then
                        // cast back to BuildingOptions and stored on the selected building, a cast
                        // that depends on SelectedTile always being a building tile.
                        buildingUsage.Click(new Vector2(mouseState.X, mouseState.Y));
                        ((Building)worldControl.GameGrid.Tiles[worldControl.SelectedTile.X, worldControl.SelectedTile.Y]).Priority = (BuildingOptions)buildingUsage.SelectedItem;
                    }
                    else if (mouseState.X >= mayorInfoOffset.X + 150 && mouseState.X <= mayorInfoOffset.X + 150 + increaseTexture.Width && mouseState.Y >= mayorInfoOffset.Y + 55 && mouseState.Y <= mayorInfoOffset.Y + 55 + increaseTexture.Height)
                        worldControl.CityMayor.IncomeTax += 0.005;
                    else if (mouseState.X >= mayorInfoOffset.X + 165 && mouseState.X <= mayorInfoOffset.X + 165 + increaseTexture.Width && mouseState.Y >= mayorInfoOffset.Y + 55 && mouseState.Y <= mayorInfoOffset.Y + 55 + increaseTexture.Height)
                        worldControl.CityMayor.IncomeTax -= 0.005;
                    else if (mouseState.X >= mayorInfoOffset.X + 150 && mouseState.X <= mayorInfoOffset.X + 150 + increaseTexture.Width && mouseState.Y >= mayorInfoOffset.Y + 70 && mouseState.Y <= mayorInfoOffset.Y + 70 + increaseTexture.Height)
                        worldControl.CityMayor.CarTax += 0.005;
                    else if (mouseState.X >= mayorInfoOffset.X + 165 && mouseState.X <= mayorInfoOffset.X + 165 + increaseTexture.Width && mouseState.Y >= mayorInfoOffset.Y + 70 && mouseState.Y <= mayorInfoOffset.Y + 70 + increaseTexture.Height)
                        worldControl.CityMayor.CarTax -= 0.005;
                    else if (mouseState.X >= 750 && mouseState.X <= 800 && mouseState.Y >= 560 && mouseState.Y <= 580)
                    {
                        // The pause toggle region, 750–800 × 560–580, sits just above the bottom
                        // row and matches the caption drawn by drawMenuItems.
                        paused = !paused;
                    }
                }
            }
        }

        /// <summary>
        /// Save wraps the current world, and saveAs writes it to the chosen file.
        /// </summary>
        private void saveGame(string filename)
        {
            Save s = new Save(worldControl);
            s.saveAs(filename);
        }

        /// <summary>
        /// On success the loaded world replaces the current one, the selection resets to building
        /// tile (1, 1), the combo is rebuilt, and people who are moving and visible get their
        /// routes recomputed. Any exception shows a message box; if the exception comes from load,
        /// the current world is kept.
        /// </summary>
        private void loadGame(string filename)
        {
            try
            {
                Save s = new Save();
                s.load(filename);
                worldControl = s.savedWorld;
                worldControl.SelectedTile = new Point(1, 1);
                populateUsageList();
                foreach (Person p in worldControl.PeopleList)
                {
                    if (p.Moving && p.Visible)
                        p.calculateRoute(true);
                }
            }
            catch
            {
                MessageBox.Show("Error loading game.");
            }
        }

        private void checkKeyboardInput()
        {
            // Each toggle flips on release: the first frame the key is down sets the latch, and
            // the first frame it is up afterwards clears the latch and flips the flag, so holding
            // the key flips it only once.
            KeyboardState state = Keyboard.GetState();
            if (!keyGDown && state.IsKeyDown(Keys.G)) keyGDown = true;
            if (keyGDown && state.IsKeyUp(Keys.G))
            {
                keyGDown = false;
                showGridCoords = !showGridCoords;
            }
            if (!keyIDown && state.IsKeyDown(Keys.I)) keyIDown = true;
            if (keyIDown && state.IsKeyUp(Keys.I))
            {
                keyIDown = false;
                showCarIDs = !showCarIDs;
            }
        }

        /// <summary>
        /// Picks a new file only when sound is on and the player is stopped or in an undefined
        /// state, so a track that is playing is not cut short; actOnTimers calls this every second.
        /// </summary>
        private void playRandomTrack()
        {
            if (!soundOn) return;

            if (soundPlayer.IWMPPlayer2_get_playState() == WMPPlayState.wmppsStopped || soundPlayer.IWMPPlayer2_get_playState() == WMPPlayState.wmppsUndefined)
            {
                // Relative path, resolved against the current working directory; every file in the
                // folder is a candidate.
                string[] filenames = System.IO.Directory.GetFiles("audio");
                // An empty folder ends this attempt, and the next one-second tick tries again.
                if (filenames.Count() <= 0) return;
                // rand.Next(n) returns 0 to n−1, so the index is always valid; with 3 files it
                // picks index 0, 1 or 2.
                string song = filenames[rand.Next(filenames.Count())];
                if (File.Exists(song))
                    soundPlayer.IWMPPlayer_set_URL(song);
                soundPlayer.volume = 50;
            }
        }

        /// <summary>
        /// Casts the selected tile to Building, relying on the selection always holding a non-road
        /// tile. Shows the type and level, resident/worker counts, income/expenses and cash, then
        /// syncs the combo with the building's Priority on every frame.
        /// </summary>
        private void drawBuildingInfo()
        {
            spriteBatch.Draw(infoBaloonTexture, buildingInfoOffset, Microsoft.Xna.Framework.Color.White);
            Building temp = (Building)worldControl.GameGrid.Tiles[worldControl.SelectedTile.X, worldControl.SelectedTile.Y];
            spriteBatch.Draw(buildingTexture[(int)temp.TypeOfBuilding], new Vector2(buildingInfoOffset.X + 15, buildingInfoOffset.Y + 5), Microsoft.Xna.Framework.Color.White);
            spriteBatch.Draw(useTexture, new Vector2(buildingInfoOffset.X + 10, buildingInfoOffset.Y + 40), Microsoft.Xna.Framework.Color.White);
            spriteBatch.Draw(peopleTexture, new Vector2(buildingInfoOffset.X + 10, buildingInfoOffset.Y + 75), Microsoft.Xna.Framework.Color.White);
            spriteBatch.Draw(moneyTexture, new Vector2(buildingInfoOffset.X + 110, buildingInfoOffset.Y + 75), Microsoft.Xna.Framework.Color.White);
            spriteBatch.DrawString(font, temp.TypeOfBuilding.ToString().Replace("_", " ") + "   lvl ( " + temp.Levels.ToString() + " )", new Vector2(buildingInfoOffset.X + 48, buildingInfoOffset.Y + 20), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, temp.Residents.Count.ToString() + "/" + temp.Workers.Count.ToString(), new Vector2(buildingInfoOffset.X + 52, buildingInfoOffset.Y + 80), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, temp.Income.ToString() + "/" + temp.Expenses.ToString(), new Vector2(buildingInfoOffset.X + 150, buildingInfoOffset.Y + 80), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, "(" + temp.Money.ToString() + ")", new Vector2(buildingInfoOffset.X + 150, buildingInfoOffset.Y + 95), Microsoft.Xna.Framework.Color.Black);
            if (temp.PlayerOwned || temp.TypeOfBuilding == BuildingType.Government) buildingUsage.Enabled = true;
            // Overwrites the combo's selection every frame, so it always shows the stored
            // Priority; a click changes it only through the write to Priority in checkMouseInput.
            buildingUsage.SelectedItem = (int)temp.Priority;
            buildingUsage.Draw(spriteBatch);
        }

        private void drawGlobalInfo()
        {
            spriteBatch.Draw(infoBaloonTexture, globalInfoOffset, Microsoft.Xna.Framework.Color.White);
            spriteBatch.DrawString(font, "CITY INFO", new Vector2(globalInfoOffset.X + 75, globalInfoOffset.Y + 5), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, "Population: " + worldControl.PeopleList.Count.ToString(), new Vector2(globalInfoOffset.X + 15, globalInfoOffset.Y + 22), Microsoft.Xna.Framework.Color.Black);
            // Unemployment is (people − employed) / people × 100; 200 people with 150 employed
            // gives 25.00%.
            spriteBatch.DrawString(font, "Unemployment: " + (((double)worldControl.PeopleList.Count - (double)worldControl.Employed) / worldControl.PeopleList.Count * 100).ToString("N2") + "%", new Vector2(globalInfoOffset.X + 15, globalInfoOffset.Y + 37), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, "Cars on road: " + worldControl.CarList.Count.ToString(), new Vector2(globalInfoOffset.X + 15, globalInfoOffset.Y + 52), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, "Average person cash: " + worldControl.AvgPersonCash.ToString("N2"), new Vector2(globalInfoOffset.X + 15, globalInfoOffset.Y + 67), Microsoft.Xna.Framework.Color.Black);
            // N0 rounds to a whole number with group separators, unlike the two-decimal N2 values
            // around it.
            spriteBatch.DrawString(font, "Average building cash: " + worldControl.AvgBuildingCash.ToString("N0"), new Vector2(globalInfoOffset.X + 15, globalInfoOffset.Y + 82), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, "Average building level: " + worldControl.AvgBuildingLevel.ToString("N2"), new Vector2(globalInfoOffset.X + 15, globalInfoOffset.Y + 97), Microsoft.Xna.Framework.Color.Black);
        }

        private void drawMayorInfo()
        {
            spriteBatch.Draw(infoBaloonTexture, mayorInfoOffset, Microsoft.Xna.Framework.Color.White);
            spriteBatch.DrawString(font, "MAYOR INFO", new Vector2(mayorInfoOffset.X + 75, mayorInfoOffset.Y + 5), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, "Treasury: " + worldControl.CityMayor.Money.ToString("N2"), new Vector2(mayorInfoOffset.X + 15, mayorInfoOffset.Y + 22), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, "Tax Income: " + worldControl.CityMayor.Income.ToString("N2"), new Vector2(mayorInfoOffset.X + 15, mayorInfoOffset.Y + 37), Microsoft.Xna.Framework.Color.Black);
            // Taxes are stored as fractions and shown as percentages. Each arrow click in
            // checkMouseInput adds or subtracts 0.005, so 0.100 shows "10.00%" and one increase
            // click makes it 0.105, "10.50%".
            spriteBatch.DrawString(font, "Income Tax: " + (worldControl.CityMayor.IncomeTax * 100).ToString("N2") + "%", new Vector2(mayorInfoOffset.X + 15, mayorInfoOffset.Y + 52), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, "Car Tax: " + (worldControl.CityMayor.CarTax * 100).ToString("N2") + "%", new Vector2(mayorInfoOffset.X + 15, mayorInfoOffset.Y + 67), Microsoft.Xna.Framework.Color.Black);
            // Shown maintenance is government building total level × 100 + average building level
            // × 5 + cars × 7; a total level of 4, an average of 2.5 and 10 cars gives 400 + 12.5 +
            // 70 = 482.50.
            spriteBatch.DrawString(font, "Maintenance costs: " + ((worldControl.CityMayor.GovBuildingTotLevel * 100) + (worldControl.AvgBuildingLevel * 5) + (worldControl.CarList.Count * 7)).ToString("N2"), new Vector2(mayorInfoOffset.X + 15, mayorInfoOffset.Y + 82), Microsoft.Xna.Framework.Color.Black);
            // Increase arrows sit at x+150 and decrease arrows at x+165, on rows y+55 (income tax)
            // and y+70 (car tax); checkMouseInput uses the same offsets, sized by increaseTexture,
            // as hit boxes.
            spriteBatch.Draw(increaseTexture, new Vector2(mayorInfoOffset.X + 150, mayorInfoOffset.Y + 55), Microsoft.Xna.Framework.Color.White);
            spriteBatch.Draw(decreaseTexture, new Vector2(mayorInfoOffset.X + 165, mayorInfoOffset.Y + 55), Microsoft.Xna.Framework.Color.White);
            spriteBatch.Draw(increaseTexture, new Vector2(mayorInfoOffset.X + 150, mayorInfoOffset.Y + 70), Microsoft.Xna.Framework.Color.White);
            spriteBatch.Draw(decreaseTexture, new Vector2(mayorInfoOffset.X + 165, mayorInfoOffset.Y + 70), Microsoft.Xna.Framework.Color.White);
            
        }

        private void drawUserInfo()
        {
            spriteBatch.Draw(infoBaloonTexture, personalInfoOffset, Microsoft.Xna.Framework.Color.White);
            spriteBatch.DrawString(font, "PERSONAL INFO", new Vector2(personalInfoOffset.X + 65, personalInfoOffset.Y + 7), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, "Money: " + worldControl.User.Money.ToString("N2"), new Vector2(globalInfoOffset.X + 15, globalInfoOffset.Y + 295), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, "Income: " + worldControl.User.Income.ToString("N2"), new Vector2(globalInfoOffset.X + 15, globalInfoOffset.Y + 310), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.DrawString(font, "Buildings owned: " + worldControl.User.BuildingsOwned.Count.ToString(), new Vector2(globalInfoOffset.X + 15, globalInfoOffset.Y + 325), Microsoft.Xna.Framework.Color.Black);
        }

        /// <summary>
        /// Each bottom-row caption is drawn blue while the mouse is inside the same rectangle
        /// checkMouseInput tests for its click, and black otherwise.
        /// </summary>
        private void drawMenuItems(MouseState mouseState)
        {
            if (mouseState.X >= 710 && mouseState.X <= 800 && mouseState.Y >= 580 && mouseState.Y <= 600)
                spriteBatch.DrawString(font, "visit Melbelix", new Vector2(710, 580), Microsoft.Xna.Framework.Color.Blue);
            else
                spriteBatch.DrawString(font, "visit Melbelix", new Vector2(710, 580), Microsoft.Xna.Framework.Color.Black);

            if (soundOn)
            {
                if (mouseState.X >= 650 && mouseState.X <= 700 && mouseState.Y >= 580 && mouseState.Y <= 600)
                    spriteBatch.DrawString(font, "sound on", new Vector2(650, 580), Microsoft.Xna.Framework.Color.Blue);
                else
                    spriteBatch.DrawString(font, "sound on", new Vector2(650, 580), Microsoft.Xna.Framework.Color.Black);
            }
            else
            {
                if (mouseState.X >= 650 && mouseState.X <= 700 && mouseState.Y >= 580 && mouseState.Y <= 600)
                    spriteBatch.DrawString(font, "sound off", new Vector2(650, 580), Microsoft.Xna.Framework.Color.Blue);
                else
                    spriteBatch.DrawString(font, "sound off", new Vector2(650, 580), Microsoft.Xna.Framework.Color.Black);
            }
            if (mouseState.X >= 580 && mouseState.X <= 640 && mouseState.Y >= 580 && mouseState.Y <= 600)
                spriteBatch.DrawString(font, "save Game", new Vector2(580, 580), Microsoft.Xna.Framework.Color.Blue);
            else
                spriteBatch.DrawString(font, "save Game", new Vector2(580, 580), Microsoft.Xna.Framework.Color.Black);
            if (mouseState.X >= 510 && mouseState.X <= 560 && mouseState.Y >= 580 && mouseState.Y <= 600)
                spriteBatch.DrawString(font, "load Game", new Vector2(510, 580), Microsoft.Xna.Framework.Color.Blue);
            else
                spriteBatch.DrawString(font, "load Game", new Vector2(510, 580), Microsoft.Xna.Framework.Color.Black);
            // A TimeSpan tick is 100 ns, so 36,000,000,000 ticks make an hour; 54,000,000,000
            // ticks shows "1.50 hrs".
            string playTime = "time played: " + (worldControl.TimePlayed.Ticks / 36000000000.0).ToString("N2") + " hrs";
            spriteBatch.DrawString(font, playTime, new Vector2(580, 560), Microsoft.Xna.Framework.Color.Black);
            
            
            
            // The caption names the action a click would take: "pause" while running and "resume"
            // while paused.
            string pauseCaption = "pause";
            if (paused) pauseCaption = "resume";
            if (mouseState.X >= 750 && mouseState.X <= 800 && mouseState.Y >= 560 && mouseState.Y <= 580)
                spriteBatch.DrawString(font, pauseCaption, new Vector2(750, 560), Microsoft.Xna.Framework.Color.Blue);
            else
                spriteBatch.DrawString(font, pauseCaption, new Vector2(750, 560), Microsoft.Xna.Framework.Color.Black);
        }

        private void drawCar(Car input)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(carTexture,
                             input.PosXY,
                             null,
                             Microsoft.Xna.Framework.Color.White,
                             MathHelper.ToRadians(input.Rotation),
                             new Vector2(0, 0), 1,
                             SpriteEffects.None,
                             0);
            if (showCarIDs)
                spriteBatch.DrawString(font, input.ID.ToString(), input.PosXY, Microsoft.Xna.Framework.Color.Green);
            spriteBatch.End();
        }

        /// <summary>
        /// PerRoute holds pixel positions, and the person is drawn in black at the first one; a
        /// person with a null or empty route is skipped.
        /// </summary>
        private void drawPerson(Person per)
        {
            if (per.PerRoute == null || per.PerRoute.Count == 0) return;
            Point temp = per.PerRoute[0];
            spriteBatch.Begin();
            spriteBatch.Draw(personTexture, new Vector2(temp.X, temp.Y), Microsoft.Xna.Framework.Color.Black);
            spriteBatch.End();
        }

        /// <summary>
        /// Route directions are tile coordinates, so each is scaled by 32 to pixels and labelled in
        /// green with its index; tile (2, 3) gets its label at (71, 111).
        /// </summary>
        private void drawRoute(Route route)
        {
            if (route == null) return;
            spriteBatch.Begin();
            int i = 0;
            foreach (Point p in route.Directions)
            {
                spriteBatch.DrawString(font, "(" + i.ToString() + ")", new Vector2(p.X * 32 + 7, p.Y * 32 + 15), Microsoft.Xna.Framework.Color.Green);
                i++;
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Draws every pixel point of the person's route in blue.
        /// </summary>
        private void drawPerRoute(Person per)
        {
            if (per.PerRoute == null) return;
            spriteBatch.Begin();
            foreach (Point p in per.PerRoute)
            {
                spriteBatch.Draw(personTexture, new Vector2(p.X, p.Y), Microsoft.Xna.Framework.Color.Blue);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Draws a line only 0.05 px long, which renders as about a single dot.
        /// </summary>
        private void drawPoint(Vector2 point, Microsoft.Xna.Framework.Color color)
        {
            primitiveBatch.Begin(PrimitiveType.LineList);
            primitiveBatch.AddVertex(point, color);
            primitiveBatch.AddVertex(new Vector2(point.X + 0.05f, point.Y + 0.05f), color);
            primitiveBatch.End();
        }

        /// <summary>
        /// Hover help for the building panel's three icons, shown on the status line at (5, 575);
        /// otherwise, holding the left button shows a hint about the right-click menu. Only the
        /// first matching case is drawn.
        /// </summary>
        private void drawToolTip(MouseState mouseState)
        {
            if (mouseState.X >= buildingInfoOffset.X + 10 && mouseState.X < buildingInfoOffset.X + 42 && mouseState.Y >= buildingInfoOffset.Y + 40 && mouseState.Y < buildingInfoOffset.Y + 72)
                spriteBatch.DrawString(font, "Priority for this building. (owner can adjust priority, mayor (you) can adjust government buildings)", new Vector2(5, 575), Microsoft.Xna.Framework.Color.Black);
            else if (mouseState.X >= buildingInfoOffset.X + 10 && mouseState.X < buildingInfoOffset.X + 42 && mouseState.Y >= buildingInfoOffset.Y + 75 && mouseState.Y < buildingInfoOffset.Y + 100)
                spriteBatch.DrawString(font, "People living/working in this building.", new Vector2(5, 575), Microsoft.Xna.Framework.Color.Black);
            else if (mouseState.X >= buildingInfoOffset.X + 110 && mouseState.X < buildingInfoOffset.X + 142 && mouseState.Y >= buildingInfoOffset.Y + 75 && mouseState.Y < buildingInfoOffset.Y + 100)
                spriteBatch.DrawString(font, "Income/Expenses (cash).", new Vector2(5, 575), Microsoft.Xna.Framework.Color.Black);
            else if (mouseState.LeftButton == ButtonState.Pressed)
                spriteBatch.DrawString(font, "Right click for menu.", new Vector2(5, 575), Microsoft.Xna.Framework.Color.Black);
            
        }

        /// <summary>
        /// Item 0 is buy, 1 is mayor upgrade and 2 is personal upgrade, matching the order in
        /// populateClickMenu. Each hint starts with the price and is replaced by a refusal when the
        /// ownership or type rule applies.
        /// </summary>
        private void drawMenuTip(int item)
        {
            if (item < 0) return;
            Building selected = (Building)worldControl.GameGrid.Tiles[worldControl.SelectedTile.X, worldControl.SelectedTile.Y];
            if (item == 0)
            {
                // The price is Levels × 15000 × Levels / 2, so a level 2 building costs 2 × 15000
                // × 2 / 2 = 30,000. The government check comes last, so it overrides the
                // already-owned message.
                string message = "Buy this building for: " + (selected.Levels * 15000 * selected.Levels / 2).ToString("N2");
                if (selected.PlayerOwned) message = "You already own this building.";
                if (selected.TypeOfBuilding == BuildingType.Government) message = "Government buildings can not be bought.";
                spriteBatch.DrawString(font, message, new Vector2(5, 575), Microsoft.Xna.Framework.Color.Black);
                
            }
            else if (item == 1)
            {
                // Mayor upgrades cost 25000 per level, for example 75,000 at level 3.
                string message = "Upgrade as mayor on behalf of city for: " + (selected.Levels * 25000).ToString("N2");
                if (selected.PlayerOwned)
                    message = "Mayor can not upgrade building that is privately owned.";
                spriteBatch.DrawString(font, message, new Vector2(5, 575), Microsoft.Xna.Framework.Color.Black);
            
            }
            else if (item == 2)
            {
                // Personal upgrades cost 15000 per level, for example 30,000 at level 2.
                string message = "Upgrade this building with personal funds for: " + (selected.Levels * 15000).ToString("N2");
                if (!selected.PlayerOwned)
                    message = "You need to own the building to upgade it.";
                spriteBatch.DrawString(font, message, new Vector2(5, 575), Microsoft.Xna.Framework.Color.Black);  
            }
        }

        /// <summary>
        /// Draws the 17×17 grid at 32 px per tile. Roads use the texture for their RoadImage;
        /// buildings use their type texture, plus a construction marker while UpgradeTicker is 0 or
        /// more and the ownership overlay when player-owned. With G toggled, each tile also shows
        /// its x and y coordinates.
        /// </summary>
        private void drawMainMap()
        {
            
            spriteBatch.Begin();

            for (int x = 0; x < 17; x++)
            {
                for (int y = 0; y < 17; y++)
                {
                    // Tile (x, y) is drawn at pixel (32x, 32y), so tile (3, 1) lands at (96, 32).
                    Vector2 temp = new Vector2(x * 32, y * 32);
                    if (worldControl.GameGrid.Tiles[x, y].TileType == TileTypes.Road) {
                        spriteBatch.Draw(roadsTexture[(int)((Road)worldControl.GameGrid.Tiles[x, y]).RoadImage], temp, Microsoft.Xna.Framework.Color.White);
                    } else if (worldControl.GameGrid.Tiles[x, y].TileType == TileTypes.Building) {
                        spriteBatch.Draw(buildingTexture[(int)((Building)worldControl.GameGrid.Tiles[x, y]).TypeOfBuilding], temp, Microsoft.Xna.Framework.Color.White);
                        if (((Building)worldControl.GameGrid.Tiles[x, y]).UpgradeTicker >= 0)
                        {
                            // The marker sits 8 px right of and 6 px below the tile's corner.
                            spriteBatch.Draw(constructionTexture, new Vector2(temp.X + 8, temp.Y + 6), Microsoft.Xna.Framework.Color.White);
                        }
                        if (((Building)worldControl.GameGrid.Tiles[x, y]).PlayerOwned)
                        {
                            spriteBatch.Draw(playerOwnedTexture, new Vector2(temp.X, temp.Y), Microsoft.Xna.Framework.Color.White);
                        }
                    }    
                    if (showGridCoords)
                        spriteBatch.DrawString(font, x.ToString() + " " + y.ToString(), new Vector2(x * 32 + 5, y * 32 + 3), Microsoft.Xna.Framework.Color.Blue);
                }
            }
            spriteBatch.End();
        }
        
        /// <summary>
        /// Draws one line from p0 to p1 in a single colour through the PrimitiveBatch.
        /// </summary>
        private void drawLine(Vector2 p0, Vector2 p1, Microsoft.Xna.Framework.Color color)
        {
            primitiveBatch.Begin(PrimitiveType.LineList);
            primitiveBatch.AddVertex(p0, color);
            primitiveBatch.AddVertex(p1, color);
            primitiveBatch.End();
        }

        /// <summary>
        /// Passes the target to Process.Start, and CreateNoWindow asks that no console window be
        /// shown. Any exception is caught and ignored, so a failed launch leaves the game running.
        /// </summary>
        private void startProcess(string filename)
        {
            try
            {
                ProcessStartInfo s = new ProcessStartInfo(filename);
                s.CreateNoWindow = true;
                Process.Start(s);
            }
            catch { }
        }
    }
}
