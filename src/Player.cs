/*
 * Holds the player's cash, which starts at 75,000, the grid points of the buildings they own, and
 * an income figure that World rebuilds each economy step from owned buildings, wages paid and rent
 * received.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
namespace pencilCity
{
    public class Player
    {
		double money = 75*1000;
        List<Point> buildingsOwned = new List<Point>();
		double income = 0;
		
        #region Constructors
		public Player()
		{}
		#endregion
		
        #region Properties
        public double Money
        {
            get { return money; }
            set { money = value; }
        }
        public List<Point> BuildingsOwned
        {
            get { return buildingsOwned; }
            set { buildingsOwned = value; }
        }
        public double Income
		{
			get { return income; }
			set { income = value; }
		}
        #endregion
    }
}
