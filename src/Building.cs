namespace pencilCity
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// This contains all the information for any prior and future type of building.
    /// </summary>
    public class Building : Tile
    {
        /// <summary>
        /// One generator for every building's starting bonus, so buildings made together differ.
        /// </summary>
        private static Random bonusRand = new Random();

        /// <summary>
        /// This is the type of building that is built here.
        /// </summary>
        private BuildingType typeOfBuilding;

        // Getter and setter for variable typeOfBuilding.
        public BuildingType TypeOfBuilding
        {
            get
            {
                return this.typeOfBuilding;
            }

            set
            {
                this.typeOfBuilding = value;
            }
        }

        /// <summary>
        /// This is the building's priority for a needed budget.
        /// </summary>
        private BuildingOptions priority = BuildingOptions.Business_as_usual;

        // Getter and setter for variable priority.
        public BuildingOptions Priority
        {
            get
            {
                return this.priority;
            }

            set
            {
                this.priority = value;
            }
        }

        /// <summary>
        /// This is a list of the workers currently in this building.
        /// </summary>
        private List<int> workers = new List<int>();

        // Getter and setter for variable workers.
        public List<int> Workers
        {
            get
            {
                return this.workers;
            }

            set
            {
                this.workers = value;
            }
        }

        /// <summary>
        /// This is a list of the residents that currently reside in this building.
        /// </summary>
        private List<int> residents = new List<int>();

        // Getter and setter for variable residents.
        public List<int> Residents
        {
            get
            {
                return this.residents;
            }

            set
            {
                this.residents = value;
            }
        }

        /// <summary>
        /// This is a flag indicating whether the player owns this building or not.
        /// </summary>
        private bool playerOwned = false;

        // Getter and setter for playerOwned.
        public bool PlayerOwned
        {
            get
            {
                return this.playerOwned;
            }

            set
            {
                this.playerOwned = value;
            }
        }

        /// <summary>
        /// This is the amount of money that this building has.
        /// </summary>
        private double money = 30000;

        // Getter and setter for variable money.
        public double Money
        {
            get
            {
                return this.money;
            }

            set
            {
                this.money = value;
            }
        }

        /// <summary>
        /// This is the ticker for the building upgrade process. Negative values mean that no upgrade is being done at the moment.
        /// </summary>
        private int upgradeTicker = -1;

        // Getter and setter for variable upgradeTicker.
        public int UpgradeTicker
        {
            get
            {
                return this.upgradeTicker;
            }

            set
            {
                this.upgradeTicker = value;
            }
        }

        /// <summary>
        /// This is the income that the building has in a month.
        /// </summary>
        private double income = 0;

        // Getter and setter for variable income.
        [System.Xml.Serialization.XmlIgnore]
        public double Income
        {
            get
            {
                return this.income;
            }

            set
            {
                this.income = value;
            }
        }

        /// <summary>
        /// This is the expenses that the building has in a month.
        /// </summary>
        private double expenses = 0;

        // Getter and setter for variable expenses.
        [System.Xml.Serialization.XmlIgnore]
        public double Expenses
        {
            get
            {
                return this.expenses;
            }

            set
            {
                this.expenses = value;
            }
        }

        /// <summary>
        /// This is the level of the building. This affects the stats of the building, the type of workers,
        /// and the amound of workers.
        /// </summary>
        private int levels;

        // Getter and setter for variable levels.
        public int Levels
        {
            get { return levels; }
            set { levels = value; }
        }

        /// <summary>
        /// This is the constructor for a blank building. This is used when loading in a city to create a temporary placeholder
        /// for the building until the network ID can be used correctly.
        /// </summary>
        public Building()
        {
        }

        /// <summary>
        /// This is the constructor for a normal structure. Normal buildings are created using this constructor.
        /// </summary>
        /// <param name="nodeID">This is the same as the buildings/tiles id.</param>
        /// <param name="location">This is the position of the building within the city.</param>
        /// <param name="type">This is the type of tile that this building is.</param>
        /// <param name="level">Level of the structure</param>
        public Building(int nodeID, Point location, TileTypes type, int level)
        {
            // Only this constructor keeps the default 30000 money without a random bonus.
            levels = level;
            NodeID = nodeID;
            Location = location;
            this.TileType = type;
            // Buildings made with this constructor are always General type.
            this.TypeOfBuilding = BuildingType.General;
        }

        /// <summary>
        /// This is the constructor for a normal structure. Normal buildings are created using this constructor.
        /// </summary>
        /// <param name="nodeID">This is the same as the buildings/tiles id.</param>
        /// <param name="location">This is the position of the building within the city.</param>
        /// <param name="type">This is the type of tile that this building is.</param>
        /// <param name="buildingType">This is the type of structure that this tile is.</param>
        /// <param name="level">Level of the building.</param>
        public Building(int nodeID, Point location, TileTypes type, BuildingType buildingType, int level)
        {
            levels = level;
            NodeID = nodeID;
            Location = location;
            this.TileType = type;
            this.TypeOfBuilding = buildingType;
            // Each building starts with 30000 plus a random bonus from 0 to 9999, so money falls
            // between 30000 and 39999.
            this.money = this.money + bonusRand.Next(10000);
        }
    }
}
