namespace Assets.Scripts.GameScreen
{
    /// <summary>
    /// What a drag or drop on the game screen currently means; the drop handlers act only on the
    /// kind of object the open prompt asks for.
    /// </summary>
    public enum InteractionType
    {
        None,
        Worker,
        Border,
        NewRow,
        Futtertrog,
        StallUpgrade,
        WohnhuetteUpgrade,
        Building,
        SpecialBuilding,
        AnimalDrag,
        AnimalHUDDrag,
        MoveStallOrThrough
    }
}
