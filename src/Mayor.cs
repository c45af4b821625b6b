/*
 * Holds the city government's accounts: cash starting at 100,000, the income collected in the
 * current economy step, the income and car tax rates, and a government building level total that
 * World rebuilds each step.
 */
using Microsoft.Xna.Framework;
namespace pencilCity
{
    public class Mayor
    {
		private double money = 100*1000;
		private double income = 0;
		private double incomeTax = 0.25; // 25% by default
		private double carTax = 0.20; // % paid to mayor per car spawn
		/// <summary>
		/// Cleared and summed again by World before each economy step.
		/// </summary>
		private int govBuildingTotLevel = 0;
		
        #region Constructors
		public Mayor()
		{}
		#endregion
		
        #region Properties
        public double Money
        {
            get { return money; }
            set { money = value; }
        }
        public double Income
		{
			get { return income; }
			set { income = value; }
		}
		public double IncomeTax
		{
			get { return incomeTax; }
			set { incomeTax = value; }
		}
		public double CarTax
		{
			get { return carTax; }
			set { carTax = value; }
		}
		public int GovBuildingTotLevel
		{
			get { return govBuildingTotLevel; }
			set { govBuildingTotLevel = value; }
		}
        #endregion
    }
}
