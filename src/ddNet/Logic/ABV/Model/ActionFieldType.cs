namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// The village fields a worker can be placed on. None marks "no field selected" on screen and
    /// is never a field of the game.
    /// </summary>
    public enum ActionFieldType
    {
        None,
        /// <summary>3 wood each round.</summary>
        Forestry,
        /// <summary>1 wood each round; its worker also takes the start player token.</summary>
        Farm,
        /// <summary>1 stone each round.</summary>
        CollectionSite,
        /// <summary>2 stone each round.</summary>
        Quarry,
        /// <summary>Troughs (from the game's supply, FutterTrogLeft).</summary>
        FutterTrog,
        /// <summary>Stalls and their upgrades (from the game's supply, StallStallungLeft).</summary>
        Stallstallung,
        /// <summary>Farm expansion (EarnFarmFieldsLeft) and fences (its pool's Borders).</summary>
        EarnFarmFields,
        /// <summary>Reed and sheep.</summary>
        ClayPit,
        /// <summary>Pig and sheep.</summary>
        Breeding,
        /// <summary>Cow and pig.</summary>
        Swamp,
        /// <summary>Horse and sheep.</summary>
        Fishing,
        /// <summary>The first special-building slot.</summary>
        Fortress,
        /// <summary>The second special-building slot, open once the first is taken.</summary>
        SpecialBuilding
    }
}
