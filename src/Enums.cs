namespace pencilCity
{
    // The values index the textures loaded in Game.LoadContent.
    public enum BuildingType
    {
        Commercial,
        Residential_Luxury,
        Residential_Dense,
        Government,
        General
    }

    public enum RoadTileType
    {
        Ver,
        Hor,
        Tltr,
        Ttrb,
        Tlrb,
        Tltb,
        Clt,
        Ctr,
        Crb,
        Clb,
        S4
    }

    // Game.populateUsageList lists the values 0 to 6 by name.
    public enum BuildingOptions
    {
        Business_as_usual,
        Increse_profit_margin,
        Avoid_tax,
        Increase_Rent,
        Decrease_Rent,
        Cut_salaries,
        Pay_bonuses
    }

    public enum TileTypes
    {
        Road,
        Building
    }

    public enum Direction
    {
        Up,
        Down,
        Left,
        Right,
        Turning,
        None
    }

    // Where a person is.
    public enum Location
    {
        InTransit,
        AtHome,
        AtWork
    }
}
