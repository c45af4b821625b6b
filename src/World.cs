/*
 * Simulates a city on a tile grid where rows and columns at multiples of 4 are road and the other
 * tiles are buildings. Construction builds the grid and houses people; allocateJobs then places
 * them in workplaces by random search. tickTime advances the clock and refreshes statistics every
 * 5 ticks. Every 7 ticks it runs an economy step that pays buildings, workers, landlords and the
 * mayor, and levels up buildings, which adds residents and jobs. updateCars and updatePeople move
 * cars and people; cars spawn up to a cap set by building level and car tax, and halt when hasCar
 * finds the way blocked. Person IDs equal their list indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
namespace pencilCity
{
public class World
{
    private List<Car> carList = new List<Car>();
    private List<Person> peopleList = new List<Person>();
    private Grid gameGrid;
    private Point selectedTile = new Point(0, 0);
    private Random rand = new Random((int)DateTime.Now.Ticks); // this "should" give us unique random numbers everytime.
    /// <summary>
    /// Count of people with a job, refreshed by calculateStats every 5 ticks.
    /// </summary>
    private int employed = 0;
    /// <summary>
    /// Tick counter behind the 5- and 7-tick cadences in tickTime; it is left out of XML
    /// serialization, so a loaded world starts counting from 0.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute] private int ticker = 0;
    private DateTime timePlayed;
    private double avgPersonCash = 0;
    private double avgBuildingCash = 0;
    /// <summary>
    /// Refreshed by calculateStats; updateCars also uses this value to set the car spawn cap.
    /// </summary>
    private double avgBuildingLevel = 0;

    // money
    private Player user = new Player();
    private Mayor cityMayor = new Mayor();

    #region Properties
    public List<Car> CarList
    {
      get { return carList; }
      set { carList = value; }
    }
    public List<Person> PeopleList
    {
      get { return peopleList; }
      set { peopleList = value; }
    }
    public Grid GameGrid
    {
      get { return gameGrid; }
      set { gameGrid = value; }
    }
    public Point SelectedTile
    {
      get { return selectedTile; }
      set { selectedTile = value; }
    }
    public DateTime TimePlayed
    {
      get { return timePlayed; }
      set { timePlayed = value;}
    }
    public int Employed
    {
      get { return employed; }
      set { employed = value; }
    }
    public double AvgPersonCash
    {
      get { return avgPersonCash; }
      set { avgPersonCash = value; }
    }
    public double AvgBuildingCash
    {
      get { return avgBuildingCash; }
      set { avgBuildingCash = value; }
    }
    public double AvgBuildingLevel
	{
		get { return avgBuildingLevel; }
		set { avgBuildingLevel = value; }
	}
    public Player User
    {
      get { return user; }
      set { user = value; }
    }
    public Mayor CityMayor
    {
      get { return cityMayor; }
      set { cityMayor = value; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// XmlSerializer needs a public parameterless constructor; this one leaves GameGrid null and
    /// the people list empty until they are assigned.
    /// </summary>
    public World()
    {
	}
    
    public World(int width, int height)
    {
      // DateTime(0) is zero ticks, so TimePlayed counts elapsed play time from that origin, one
      // second per tickTime call.
      timePlayed = new DateTime(0); // init timePlayed to 0's
      gameGrid = new Grid(width, height);
      // Population needs the grid in place first; jobs are not handed out here, allocateJobs does
      // that.
      createPopulation();
	}
    #endregion

    #region Methods
    /// <summary>
    /// Tops up every housing building to its resident capacity: Residential_Dense 5 per level,
    /// Residential_Luxury 3 per level, General 1 per level. Each loop starts at the current
    /// resident count, so a repeat call after an upgrade adds only the new places; a Dense building
    /// that goes from level 2 to 3 with 10 residents gains 5. Each Person gets peopleList.Count as
    /// its ID just before it is added, so ID equals list index.
    /// </summary>
    public void createPopulation()
    {
      for (int i = 0; i < gameGrid.Width; i++) {
        for (int j = 0; j < gameGrid.Height; j++) {
		  // Rows and columns at multiples of 4 are road; only the remaining tiles are cast to
		  // Building.
		  if (i % 4 == 0 || j % 4 == 0) continue;
          Building current = (Building)gameGrid.Tiles[i, j];
          if (current.TypeOfBuilding == BuildingType.Residential_Dense) {

		    for(int k=current.Residents.Count; k<(5*current.Levels);k++)
		    {
            addPerson(new Person(peopleList.Count));
            peopleList[peopleList.Count - 1].LivesAt = new Point(i, j);
            // The last list entry is the person just added; they start on the sidewalk next to
            // their home.
            peopleList[peopleList.Count - 1].LastLoc = peopleList[peopleList.Count - 1].adjustToSidewalk(new Point(i, j));
            peopleList[peopleList.Count - 1].HomeType = current.TypeOfBuilding;
            current.Residents.Add(peopleList.Count - 1);
			}
          } else if (current.TypeOfBuilding == BuildingType.Residential_Luxury)
          {
			  for(int k=current.Residents.Count; k<(3*current.Levels);k++)
		    {
              addPerson(new Person(peopleList.Count));
              peopleList[peopleList.Count - 1].LivesAt = new Point(i, j);
              peopleList[peopleList.Count - 1].LastLoc = peopleList[peopleList.Count - 1].adjustToSidewalk(new Point(i, j));
              peopleList[peopleList.Count - 1].HomeType = current.TypeOfBuilding;
			  current.Residents.Add(peopleList.Count - 1);
			}
		  } else if (current.TypeOfBuilding == BuildingType.General)
		  {
		    for(int k=current.Residents.Count; k<current.Levels;k++)
		    {
				addPerson(new Person(peopleList.Count));
                peopleList[peopleList.Count - 1].LivesAt = new Point(i, j);
                peopleList[peopleList.Count - 1].LastLoc = peopleList[peopleList.Count - 1].adjustToSidewalk(new Point(i, j));
                peopleList[peopleList.Count - 1].HomeType = current.TypeOfBuilding;
				current.Residents.Add(peopleList.Count-1);
			}
		  }
        }
      }
    }

    /// <summary>
    /// Only people with WorksAt.X == -1 are sent to look; anyone findJob fails to place stays
    /// unemployed until a later call.
    /// </summary>
    public void allocateJobs()
    {
      foreach(Person p in peopleList)
		if(p.WorksAt.X == -1) findJob(p.ID);
    }

    /// <summary>
    /// Samples up to 1024 random non-road tiles and hires into the first one with room: Commercial
    /// 5 per level, Government 3 per level, General 2 per level, Residential_Luxury a flat 2.
    /// Residential_Dense never hires. Returns false if every try misses, and the person is left
    /// unchanged.
    /// </summary>
    private bool findJob(int id)
    {
      for (int tries = 0; tries < 1024; tries++ )
      {
        int x = rand.Next(gameGrid.Width), y = rand.Next(gameGrid.Height);
		if (x % 4 == 0 || y % 4 == 0) continue;

        Building b = (Building)(gameGrid.Tiles[x,y]);

        if (b.TypeOfBuilding == BuildingType.Commercial && b.Workers.Count < (b.Levels * 5))
        {
            // is a commerical building and is not at max employment!
            b.Workers.Add(id);
            // id is used directly as a list index, relying on IDs matching list positions.
            peopleList[id].WorksAt = new Point(x,y);
			peopleList[id].WorkType = b.TypeOfBuilding;
            return true;
        }

        if (b.TypeOfBuilding == BuildingType.Government && b.Workers.Count < (b.Levels * 3))
        {
            // is a government building and is not at max employment!
            b.Workers.Add(id);
            peopleList[id].WorksAt = new Point(x,y);
			peopleList[id].WorkType = b.TypeOfBuilding;
            return true;
        }

        if (b.TypeOfBuilding == BuildingType.General && b.Workers.Count < (b.Levels * 2))
        {
            // is a general building and is not at max employment!
            b.Workers.Add(id);
            peopleList[id].WorksAt = new Point(x,y);
			peopleList[id].WorkType = b.TypeOfBuilding;
            return true;
        }

        if (b.TypeOfBuilding == BuildingType.Residential_Luxury && b.Workers.Count < 2)
        {
            // is a luxury residence and is not at max employment!
            b.Workers.Add(id);
            peopleList[id].WorksAt = new Point(x,y);
			peopleList[id].WorkType = b.TypeOfBuilding;
            return true;
        }
      }
      return false;
    }


  /// <summary>
  /// Recounts employment and cash and level totals from scratch on every call.
  /// </summary>
  private void calculateStats()
  {
    int currEmployed = 0;
    double currPeopleCash = 0, currBuildingCash = 0, currBuildingLevel = 0;
    foreach (Person p in peopleList)
    {
      if (p.WorksAt.X != -1) currEmployed++;
      currPeopleCash += p.Money;
    }
    employed = currEmployed;
    avgPersonCash = currPeopleCash / peopleList.Count;
    
	
	// now time for buildings :D
	foreach(Tile tile in gameGrid.Tiles)
	{
	    if(tile.TileType == TileTypes.Building)
		{
		currBuildingCash += ((Building)tile).Money;
		currBuildingLevel += ((Building)tile).Levels;
		}
	}
	// Building totals are divided by a fixed 144, not by the number of buildings counted.
	avgBuildingCash = currBuildingCash / 144;
	avgBuildingLevel = currBuildingLevel / 144;
  }

  /// <summary>
  /// Gives the player the first Commercial building in the grid's enumeration order, in which the
  /// last array index varies fastest; does nothing if there is none. The building's cash is zeroed
  /// because profits from a player-owned building go to the player instead.
  /// </summary>
  public void assignBuildingToPlayer()
  {
    // Assign the first commerical building in our list to the player
    foreach (Tile b in gameGrid.Tiles)
    {
      if (b.TileType == TileTypes.Building && ((Building)b).TypeOfBuilding == BuildingType.Commercial)
      {
        // found a building item! assign to player
		((Building)b).PlayerOwned = true;
		((Building)b).Money = 0;
		User.BuildingsOwned.Add(b.Location);
		break;
      }
    }
  }
  /// <summary>
  /// Applies a menu choice to the selected tile. That tile is cast to Building, so it must be a
  /// building tile. Negative items and items above 2 change nothing. Each option returns early,
  /// with no charge, when its owner check or funds check fails.
  /// </summary>
  public void ActOnMenu(int item)
  {
	if(item < 0) return;
	Building curBuilding = (Building)GameGrid.Tiles[SelectedTile.X, SelectedTile.Y]; 
	if(item == 0)
	{
		// buy a building, unless the player owns it already or it is the government's
		if(curBuilding.PlayerOwned || curBuilding.TypeOfBuilding == BuildingType.Government || User.Money < (curBuilding.Levels * 15000 * curBuilding.Levels / 2)) return;
		curBuilding.PlayerOwned = true;
		curBuilding.Money = 0;
		User.Money -= (curBuilding.Levels * 15000 * curBuilding.Levels / 2);
	    User.BuildingsOwned.Add(curBuilding.Location);
  	}
	else if(item == 1)
    {
		// public improvement, not of privately owned buildings
		if(curBuilding.PlayerOwned || cityMayor.Money < (curBuilding.Levels*25000)) return;
		// Adds Levels*7 steps to the upgrade countdown that updateBuildings runs; an idle ticker
		// of -1 on a level 2 building becomes 13.
		curBuilding.UpgradeTicker += (curBuilding.Levels * 7);
		cityMayor.Money -= (curBuilding.Levels * 25000);
	}
	else if(item == 2)
	{
		// improve a building the player owns
		if(!curBuilding.PlayerOwned || User.Money < (curBuilding.Levels * 15000)) return;
		curBuilding.UpgradeTicker += (curBuilding.Levels * 7);
		User.Money -= (curBuilding.Levels * 15000);
	}
  }
  
  
  /// <summary>
  /// Call once per simulated second. Stats run when ticker is a multiple of 5 and the economy step
  /// when it is a multiple of 7, so both run on the first call and again at tick 35. The mayor's
  /// Income and government level total are cleared first because updateBuildings, payAndGetPaid and
  /// peopleSpendMoney all add to them, and updateMayor then books the sum.
  /// </summary>
  public void tickTime()
  {
	timePlayed = timePlayed.AddSeconds(1);
	if(ticker%5==0) calculateStats();
	if(ticker%7==0) { 
		CityMayor.Income = 0;
		CityMayor.GovBuildingTotLevel = 0;
		updateBuildings();
		payAndGetPaid();
		peopleSpendMoney();
		updateMayor();
	}
        ticker++;
   } 
  
  
  #region Car Wrappers

  /// <summary>
  /// passenger is not read. The car starts hidden and stopped, and updateCars reveals it once it is
  /// not blocked; the method always returns true.
  /// </summary>
  public bool addCar(int passenger, Point origin, Point destination)
  {
    Car temp = new Car(getFreeCarId(), origin, destination);
    temp.Moving = false;
    temp.Visible = false;
    carList.Add(temp);
    return true;
  }

  /// <summary>
  /// Returns the smallest non-negative ID not held by any car. Setting j to -1 restarts the scan
  /// after each hit; for IDs {0, 2, 1} it steps past 0, then 1, then 2, and returns 3.
  /// </summary>
  private int getFreeCarId()
  {
    int nextID = 0;
    for (int j = 0; j < carList.Count; j++)
    {
      if (carList[j].ID == nextID)
      {
        nextID += 1;
        j = -1;
      }
    }
    return nextID;
  }
  #endregion

  #region Person Wrappers

  /// <summary>
  /// Appends without setting an ID; callers pass peopleList.Count so that the ID matches the index.
  /// </summary>
  public bool addPerson(Person person)
  {
    peopleList.Add(person);
    return true;
  }
  /// <summary>
  /// True only when origin and destination both lie off the road rows and columns.
  /// </summary>
  private bool checkPersonOriginDestination(Person person)
  {
    if (person.Origin.X % 4 != 0 && person.Origin.Y % 4 != 0 && person.Destination.X % 4 != 0 && person.Destination.Y % 4 != 0) return true;
    return false;
  }
  #endregion

  //**Moves the cars, and removes the cars if they are finished driving across the map**
  public void updateCars()
  {
    // Spawn cap is 10 per average building level plus 50 scaled by |1 - CarTax|; level 2 and tax
    // 0.20 give 20 + 40 = 60, and the cap never exceeds 200. At most one car is added per call.
    double numOfCars = (avgBuildingLevel * 10) + (50.0 * (Math.Abs(1-cityMayor.CarTax)));
    if (carList.Count < numOfCars && carList.Count < 200)
    {
      Point origin = new Point(rand.Next(gameGrid.Width), rand.Next(gameGrid.Height));
      // Destination is drawn from one fewer value and shifted up past the origin's coordinate, so
      // it stays on the grid and never shares either coordinate with the origin: with width 17 and
      // origin X 5, a draw of 5 becomes 6 and a draw of 4 stays 4.
      Point destination = new Point(rand.Next(gameGrid.Width - 1), rand.Next(gameGrid.Height - 1));

      if (destination.X >= origin.X) destination.X += 1;
      if (destination.Y >= origin.Y) destination.Y += 1;

      // Mayor earns route length times half the car tax; a 20-step route at 0.20 yields 2.
      if(addCar(-1, origin, destination))
        CityMayor.Income += carList[carList.Count-1].CarRoute.Directions.Count*CityMayor.CarTax/2;
    }
    // Little redundant now that the checking is in the update now. Since im just calling an update on all. May need it for loading screen though?
    for (int i = 0; i < carList.Count; i++)
    {
      // Cars without a route are dropped; i-- keeps the element that slides into slot i from being
      // skipped.
      Car curCar = carList[i];
      if (curCar.CarRoute == null)
      {
        carList.RemoveAt(i);
        i--;
      }
      else
      {
        // A hidden car appears the first time it is not blocked, and Moving is recalculated from
        // hasCar on every call.
        if (!curCar.Visible && !hasCar(curCar)) curCar.Visible = true;

        if (hasCar(curCar)) curCar.Moving = false;
        else curCar.Moving = true;

        curCar.updateTick();
      }
    }
  }
  
  
  //**Moves each person one step between home and work; WorksAt.X == -1 means there is no work tile**
  public void updatePeople()
  {
    // A person without a job gets a null work tile.
    foreach (Person p in peopleList)
    {
      Tile work = p.WorksAt.X == -1 ? null : gameGrid.Tiles[p.WorksAt.X, p.WorksAt.Y];
      Tile home = gameGrid.Tiles[p.LivesAt.X, p.LivesAt.Y];
      p.updateTick(ref work, ref home);
    }
  }

  /// <summary>
  /// For each person, wages come from the workplace and rent goes to the home, with both amounts
  /// set by the Person methods through ref. The mayor takes IncomeTax of each amount on top,
  /// without reducing it; at 0.25 tax a wage of 100 adds 25 to mayor income. A player-owned
  /// workplace costs the player the wage, and a player-owned home pays the player the rent.
  /// </summary>
  public void payAndGetPaid()
  {
	foreach(Person p in peopleList)
	{
		if(p.WorksAt.X != -1)
		{
		Tile t = gameGrid.Tiles[p.WorksAt.X, p.WorksAt.Y];
		double paid = 0;
		p.getPaid(ref t, ref paid);
		CityMayor.Income += paid * cityMayor.IncomeTax;
		if (((Building)t).PlayerOwned == true) 
		{
			user.Money -= paid;
			user.Income -= paid;
		}
		}
		if(p.LivesAt.X != -1)
		{
		Tile t = gameGrid.Tiles[p.LivesAt.X, p.LivesAt.Y];
		double paid = 0;
		p.payRent(ref t, ref paid);
		CityMayor.Income += paid * cityMayor.IncomeTax;
		if (((Building)t).PlayerOwned == true) 
		{
			user.Money += paid;
			user.Income += paid;
		}
		}
		
	}
  }
  
  public void peopleSpendMoney()
  {
	foreach(Person p in peopleList)
	{
		// rand.Next(30) returns 0 to 29, so each person spends 1% to 30% of their cash, with a
		// floor of 5: 200 cash and a 2% roll give 4, raised to 5. The floor applies even when the
		// person holds less than 5. The mayor taxes each spend.
		double spent = (rand.Next(30) + 1)/100.0 * p.Money; // will spend between 1% and 30% of our money! :O
	    if (spent < 5) spent = 5;
		p.Money -= spent;
		CityMayor.Income += spent * CityMayor.IncomeTax;
	}
  }
  
  //For each building, add the income of that building to the city's income
  public void updateBuildings()
  {
      // The player's income is rebuilt from zero here; payAndGetPaid adjusts it afterwards, so the
      // call order in tickTime matters.
      user.Income = 0;
      foreach(Tile b in gameGrid.Tiles)
      {
      if(b.TileType == TileTypes.Building)
        {
            Building building = (Building)b;
	    // Summed so that updateMayor can charge 100 per government level.
	    if (building.TypeOfBuilding == BuildingType.Government) CityMayor.GovBuildingTotLevel += building.Levels;
            building.Expenses = 0;
            // Profit is a per-worker rate by type: Commercial 100, General 40, Government 60,
            // Residential_Dense 50, Residential_Luxury 60. Increse_profit_margin multiplies it by
            // 1.25 and Avoid_tax by 1 + IncomeTax. It goes to the player if the building is
            // player-owned, otherwise to the building's cash.
            switch (building.TypeOfBuilding)
            {

                case BuildingType.Commercial:
                  double profitCommercial = 100.0 * building.Workers.Count;
		  if (building.Priority == BuildingOptions.Increse_profit_margin) profitCommercial = profitCommercial * 1.25;
		  else if (building.Priority == BuildingOptions.Avoid_tax) profitCommercial = profitCommercial * (1+cityMayor.IncomeTax);
		  if (building.PlayerOwned) 
		  {
			user.Money += profitCommercial;
			user.Income += profitCommercial;
		  }
		  else building.Money += profitCommercial;
		  // Commercial gets no per-resident bonus; Income is truncated to int.
		  building.Income = (int)profitCommercial;
                  break;
                case BuildingType.General:
                    double profitGeneral = 40.0 * building.Workers.Count;
		  if (building.Priority == BuildingOptions.Increse_profit_margin) profitGeneral = profitGeneral * 1.25;
		  else if (building.Priority == BuildingOptions.Avoid_tax) profitGeneral = profitGeneral * (1+cityMayor.IncomeTax);
		  if (building.PlayerOwned) user.Money += profitGeneral;
		  else building.Money += profitGeneral;
		  // The per-resident bonus is added after the money is paid out, so it raises Income and
		  // the mayor's tax but not cash: 3 workers and 4 residents with no priority deposit 120
		  // and report 140.
		  profitGeneral += 5 * building.Residents.Count;
		  building.Income = (int)profitGeneral;
		  if (building.PlayerOwned) user.Income += profitGeneral;
                  break;
                case BuildingType.Government:
                    double profitGovernment = 60.0 * building.Workers.Count;
		  if (building.Priority == BuildingOptions.Increse_profit_margin) profitGovernment = profitGovernment * 1.25;
		  else if (building.Priority == BuildingOptions.Avoid_tax) profitGovernment = profitGovernment * (1+cityMayor.IncomeTax);
		  if (building.PlayerOwned) user.Money += profitGovernment;
		  else building.Money += profitGovernment;
	          profitGovernment += 20 * building.Residents.Count;
		  building.Income = (int)profitGovernment;
		  if (building.PlayerOwned) user.Income += profitGovernment;
                  break;
                case BuildingType.Residential_Dense:
                    double profitDense = 50.0 * building.Workers.Count;
		  if (building.Priority == BuildingOptions.Increse_profit_margin) profitDense = profitDense * 1.25;
		  else if (building.Priority == BuildingOptions.Avoid_tax) profitDense = profitDense * (1+cityMayor.IncomeTax);
		  if (building.PlayerOwned) user.Money += profitDense;
		  else building.Money += profitDense;
	          profitDense += 10 * building.Residents.Count;
		  building.Income = (int)profitDense;
		  if (building.PlayerOwned) user.Income += profitDense;
                  break;
                case BuildingType.Residential_Luxury:
                    double profitLux = 60.0 * building.Workers.Count;
		  if (building.Priority == BuildingOptions.Increse_profit_margin) profitLux = profitLux * 1.25;
		  else if (building.Priority == BuildingOptions.Avoid_tax) profitLux = profitLux * (1+cityMayor.IncomeTax);
		  if (building.PlayerOwned) user.Money += profitLux;
		  else building.Money += profitLux;
	          profitLux += 25 * building.Residents.Count;
		  building.Income = (int)profitLux;
		  if (building.PlayerOwned) user.Income += profitLux;
                  break;
                default:
                  break;
            }
		// if our building has lots of money (means its been alive for a while) and our upgrade ticker is not going, kick it off!
		if(building.Money > ((25000*building.Levels)+7500) && building.UpgradeTicker < 0)
		{
			building.UpgradeTicker = building.Levels*7;
			building.Money -= 25000 * building.Levels;
		}
		// if the upgrade ticker had been triggered then lower
		if(building.UpgradeTicker > 0) building.UpgradeTicker--;
		
		// When the countdown reaches zero the building gains a level, the ticker drops to -1
		// (idle), and new residents and jobs are filled up to the higher capacity. Those calls
		// change the people list and building lists, not the grid array being enumerated.
		if(building.UpgradeTicker == 0) { 
			building.Levels += 1;
			building.UpgradeTicker--;
			createPopulation();
			allocateJobs();
		}
            // The mayor taxes the reported Income, resident bonus included.
            CityMayor.Income += building.Income * CityMayor.IncomeTax;
        }
      }
  }

  public void updateMayor()
  {
	// Books the step's collected income and charges 100 per summed government level; 5 levels cost
	// 500.
	CityMayor.Money += CityMayor.Income;
	// we calculated the level an income sum in updateBuildings()
	CityMayor.Money -= (CityMayor.GovBuildingTotLevel*100);
  }

#region Helper Stuff

    /// <summary>
    /// Returns true when curCar should wait. If the next tile on its route is a stop road and
    /// another car sits on that tile, curCar waits once it is within 2 pixels of its tile edge in
    /// the travel direction, with positions taken modulo 32. Otherwise cars heading another way are
    /// ignored, and a car ahead on the travel axis within 12 pixels blocks it.
    /// </summary>
    private bool hasCar(Car curCar)
    {
      Direction curDir = curCar.getDirection();
      bool isStopRoadInFront = false;
      if (curCar.RoutePos + 1 < curCar.CarRoute.Directions.Count())
        isStopRoadInFront = isStopRoad(curCar.CarRoute.Directions[curCar.RoutePos + 1]);
      foreach (Car otherCar in carList)
      {
        if (otherCar.ID == curCar.ID || otherCar.CarRoute == null)
        {
          // Is the self car
          continue;
        }
        else
        {
          // Check If car in front is at a stopping road
          // (Extra Stuff) Also make sure the stopping car blocks the path of the current car.
          if (curCar.RoutePos + 1 < curCar.CarRoute.Directions.Count() && isStopRoadInFront != false && otherCar.CarRoute.Directions[otherCar.RoutePos] == curCar.CarRoute.Directions[curCar.RoutePos + 1])
          {
            // If the stopping car is blocking the current car's path just let it pass (ETHICS :D)
            // The extra numbers is to ask if the current car is going to reach the stopping car after the intersection. If it is then it should stop.
            if ((curDir == Direction.Right && (curCar.PosXY.X % 32 >= 30)) || (curDir == Direction.Left && (curCar.PosXY.X % 32 <= 2)) || (curDir == Direction.Down && (curCar.PosXY.Y % 32 >= 30)) || (curDir == Direction.Up && (curCar.PosXY.Y % 32 <= 2))) 
              return true;
          }
          else if (curDir != otherCar.getDirection())
          {
            // Not in the same direction, so no worries
            continue;
          }
        }
		
		// Ahead means greater X when moving right, smaller X when moving left, greater Y when
		// moving down and smaller Y when moving up; distance is Euclidean between pixel positions.
		if(curDir == Direction.Right && otherCar.PosXY.X > curCar.PosXY.X && distance(curCar.PosXY,otherCar.PosXY) <= 12) return true;
		if(curDir == Direction.Left && otherCar.PosXY.X < curCar.PosXY.X && distance(curCar.PosXY,otherCar.PosXY) <= 12) return true;
		if(curDir == Direction.Down && otherCar.PosXY.Y > curCar.PosXY.Y && distance(curCar.PosXY,otherCar.PosXY) <= 12) return true;
		if(curDir == Direction.Up && otherCar.PosXY.Y < curCar.PosXY.Y && distance(curCar.PosXY,otherCar.PosXY) <= 12) return true;
      }
      return false;
    }

    /// <summary>
    /// Linear search; returns null when no car has the ID.
    /// </summary>
    private Car getCarById(int id)
    {
      foreach (Car temp in carList)
      {
        if (temp.ID == id)
        {
          return temp;
        }
      }
      return null;
    }

    private double distance(Vector2 a, Vector2 b)
    {return Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2));}

    private bool isStopRoad(Point pos)
    {
      // Intersections, where both coordinates are multiples of 4, minus the four points built from
      // 0 and 16.
      if (pos.X % 4 == 0 && pos.Y % 4 == 0 && !((pos.X == 0 && pos.Y == 0) || (pos.X == 0 && pos.Y == 16) || (pos.X == 16 && pos.Y == 0) || (pos.X == 16 && pos.Y == 16)))
        return true; return false;
    }

    /// <summary>
    /// False if any moving, visible car with a route is on that tile.
    /// </summary>
    private bool roadEmpty(Point road)
    {
      foreach (Car curCar in carList)
      {
        if (curCar.CarRoute != null && curCar.CarRoute.Directions[curCar.RoutePos].X == road.X && curCar.CarRoute.Directions[curCar.RoutePos].Y == road.Y && curCar.Moving && curCar.Visible)
          return false;
      }
      return true;
    }
    #endregion

    #endregion // end Methods
  }
}
