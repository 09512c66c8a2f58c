/*
 * Adds the ABV resource and animal counts to the generic statistics panel. AdditionalStats copies
 * each count, looked up by its enum key, into the matching text field, and ClearAdditional sets
 * all seven fields back to "0".
 */
using ddNet.Logic.ABV.Model;

using UnityEngine.UI;

public class ABVStatisticsManager : StatisticsManager<Statistics>
{
    public Text Wood;
    public Text Stone;
    public Text Reed;
    public Text Sheep;
    public Text Cow;
    public Text Pig;
    public Text Horse;

    protected override void AdditionalStats(Statistics statistics)
    {
        // Wood, stone and reed come from the collected resources; the four animals below come from
        // the gathered animals.
        Wood.text = statistics.RessourceCollected[RessourceType.Wood].ToString();
        Stone.text = statistics.RessourceCollected[RessourceType.Stone].ToString();
        Reed.text = statistics.RessourceCollected[RessourceType.Reed].ToString();
        Sheep.text = statistics.AnimalGathered[AnimalType.Sheep].ToString();
        Cow.text = statistics.AnimalGathered[AnimalType.Cow].ToString();
        Pig.text = statistics.AnimalGathered[AnimalType.Pig].ToString();
        Horse.text = statistics.AnimalGathered[AnimalType.Horse].ToString();
    }

    protected override void ClearAdditional()
    {
        Wood.text = "0";
        Stone.text = "0";
        Reed.text = "0";
        Sheep.text = "0";
        Cow.text = "0";
        Pig.text = "0";
        Horse.text = "0";
    }
}
