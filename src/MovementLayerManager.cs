/// <summary>
/// The layer above the game screen: objects that fly or are dragged across the screen are moved
/// under its transform while they move, so they are drawn over everything else.
/// </summary>
public class MovementLayerManager : zfMonoBehaviourSingleton<MovementLayerManager>
{
}
