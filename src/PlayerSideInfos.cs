/*
 * Fills one player's side panel from a Player model: animal counts with capacities, resource and
 * border stocks, score, remaining-worker icons, farm image and start-player token. UpdateInfos
 * does the full refresh. It runs UpdateAnimals (unless skipped), then UpdateRessources, then
 * UpdateWorkers, and each of these calls GameLogicController.CalculatePlayerScore before writing
 * player.Score. TestInfos writes pending changes onto the same labels without touching the model.
 * UpdateSpecificAnimal steps one animal label relative to its current text. The Get*Transform
 * methods return label positions for other code to target.
 */
using System;
using System.Collections.Generic;
using BestHTTP.Extensions;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSideInfos : MonoBehaviour
{

    /// <summary>
    /// The animal labels below hold text in the form placed/capacity, which UpdateSpecificAnimal
    /// reads back by splitting on '/'.
    /// </summary>
    [SerializeField]
    Text Sheep;

    [SerializeField]
    Text Pig;

    [SerializeField]
    Text Cow;

    [SerializeField]
    Text Horse;

    /// <summary>
    /// Any shows only the capacity for AnimalType.Any, with no placed count in front.
    /// </summary>
    [SerializeField]
    Text Any;

    [SerializeField]
    Text Wood;

    [SerializeField]
    Text Stone;

    [SerializeField]
    Text Reed;

    [SerializeField]
    Text Border;

    [SerializeField]
    Text Score;

    /// <summary>
    /// Two sets of three worker icons, one set per seat. UpdateWorkers fills the set for the
    /// player's seat and hides both the active and inactive icons of the other set.
    /// </summary>
    [SerializeField]
    Image ActiveWorker1_P1;

    [SerializeField]
    Image ActiveWorker2_P1;

    [SerializeField]
    Image ActiveWorker3_P1;

    [SerializeField]
    Image InactiveWorker1_P1;

    [SerializeField]
    Image InactiveWorker2_P1;

    [SerializeField]
    Image InactiveWorker3_P1;

    [SerializeField]
    Image ActiveWorker1_P2;

    [SerializeField]
    Image ActiveWorker2_P2;

    [SerializeField]
    Image ActiveWorker3_P2;

    [SerializeField]
    Image InactiveWorker1_P2;

    [SerializeField]
    Image InactiveWorker2_P2;

    [SerializeField]
    Image InactiveWorker3_P2;

    /// <summary>
    /// Four farm pictures; UpdateWorkers activates the one whose score band contains player.Score.
    /// </summary>
    [SerializeField]
    Image Farm_Image_1;

    [SerializeField]
    Image Farm_Image_2;

    [SerializeField]
    Image Farm_Image_3;

    [SerializeField]
    Image Farm_Image_4;

    [SerializeField]
    Image Number_P1;

    [SerializeField]
    Image Gem_P1;

    [SerializeField]
    Image Number_P2;

    [SerializeField]
    Image Gem_P2;

    [SerializeField]
    Image[] Trenners;

    /// <summary>
    /// Indexed 0 for player one and 1 for any other seat, so it needs at least two entries.
    /// </summary>
    [SerializeField]
    Color[] TrennerColors;

    public Image StartPlayerToken;
    public RawImage PlayerProfileImage;



    /// <summary>
    /// The Animator bool Running is true only when this player is the game's current player.
    /// Passing skipanimals as true leaves the animal labels as they are, for instance counts
    /// stepped by UpdateSpecificAnimal. Resources, score and workers are still rewritten either
    /// way.
    /// </summary>
    public void UpdateInfos(Player player, bool skipanimals)
    {
        GetComponent<Animator>().SetBool("Running", player.Id == GameHolder._.GetCurrentGameData().Data.CurrentPlayer);

        if(!skipanimals)
        {
            UpdateAnimals(player);
        }
        UpdateRessources(player);
        UpdateWorkers(player);
    }

    void UpdateWorkers(Player player)
    {
        // CalculatePlayerScore is called with the current game data and this player, wrapped as an
        // id/player pair, before player.Score is read. The score is then formatted with one
        // decimal, so a score of 4 shows as 4.0.
        GameLogicController.CalculatePlayerScore(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, new KeyValuePair<Guid, Player>(player.Id,player));

        Score.text = player.Score.ToString("F1");
        // The seat is decided by comparing the id with PlayerOneID; any other id is treated as
        // player two.
        if (player.Id == GameHolder.Instance.GetCurrentGameData().Data.PlayerOneID)
        {
            // Icons fill from the top: with ActionsLeft 2, worker 3 shows inactive and workers 2
            // and 1 show active. Each inactive icon mirrors its active partner's activeSelf, so
            // the active icon must be set first.
            ActiveWorker3_P1.gameObject.SetActive(player.ActionsLeft > 2);
            InactiveWorker3_P1.gameObject.SetActive(!ActiveWorker3_P1.gameObject.activeSelf);
            ActiveWorker2_P1.gameObject.SetActive(player.ActionsLeft > 1);
            InactiveWorker2_P1.gameObject.SetActive(!ActiveWorker2_P1.gameObject.activeSelf);
            ActiveWorker1_P1.gameObject.SetActive(player.ActionsLeft > 0);
            InactiveWorker1_P1.gameObject.SetActive(!ActiveWorker1_P1.gameObject.activeSelf);

            // All of the other seat's icons are hidden, so only one set is visible at a time.
            ActiveWorker3_P2.gameObject.SetActive(false);
            InactiveWorker3_P2.gameObject.SetActive(false);
            ActiveWorker2_P2.gameObject.SetActive(false);
            InactiveWorker2_P2.gameObject.SetActive(false);
            ActiveWorker1_P2.gameObject.SetActive(false);
            InactiveWorker1_P2.gameObject.SetActive(false);

            Number_P1.gameObject.SetActive(true);
            Gem_P1.gameObject.SetActive(true);
            Number_P2.gameObject.SetActive(false);
            Gem_P2.gameObject.SetActive(false);

            // Every divider takes player one's colour.
            foreach (var item in Trenners)
            {
                item.color = TrennerColors[0];
            }
        }
        else
        {
            // Same top-down fill as in the first branch, applied to the second seat's icons.
            ActiveWorker3_P2.gameObject.SetActive(player.ActionsLeft > 2);
            InactiveWorker3_P2.gameObject.SetActive(!ActiveWorker3_P2.gameObject.activeSelf);
            ActiveWorker2_P2.gameObject.SetActive(player.ActionsLeft > 1);
            InactiveWorker2_P2.gameObject.SetActive(!ActiveWorker2_P2.gameObject.activeSelf);
            ActiveWorker1_P2.gameObject.SetActive(player.ActionsLeft > 0);
            InactiveWorker1_P2.gameObject.SetActive(!ActiveWorker1_P2.gameObject.activeSelf);

            ActiveWorker3_P1.gameObject.SetActive(false);
            InactiveWorker3_P1.gameObject.SetActive(false);
            ActiveWorker2_P1.gameObject.SetActive(false);
            InactiveWorker2_P1.gameObject.SetActive(false);
            ActiveWorker1_P1.gameObject.SetActive(false);
            InactiveWorker1_P1.gameObject.SetActive(false);

            Number_P1.gameObject.SetActive(false);
            Gem_P1.gameObject.SetActive(false);
            Number_P2.gameObject.SetActive(true);
            Gem_P2.gameObject.SetActive(true);

            foreach (var item in Trenners)
            {
                item.color = TrennerColors[1];
            }
        }

        // The token shows only when this player is the game's start player.
        StartPlayerToken.gameObject.SetActive(GameHolder._.GetCurrentGameData().Data.StartPlayer == player.Id);

        // The bands split at -6, 0 and 6, with each lower bound inclusive: -6.5 selects image 1,
        // -6.0 image 2, 0 image 3 and 6.0 image 4.
        Farm_Image_1.gameObject.SetActive(player.Score < -6);
        Farm_Image_2.gameObject.SetActive(player.Score >= -6 && player.Score < 0);
        Farm_Image_3.gameObject.SetActive(player.Score >= 0 && player.Score < 6);
        Farm_Image_4.gameObject.SetActive(player.Score >= 6);


    }

    /// <summary>
    /// Writes each animal label as placed/capacity, using the capacities from FarmController. A
    /// label turns red when fewer animals are placed than the resource pool holds: 2 placed of 3
    /// owned gives red, 3 of 3 gives white.
    /// </summary>
    public void UpdateAnimals(Player player)
    {

        GameLogicController.CalculatePlayerScore(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, new KeyValuePair<Guid, Player>(player.Id, player));

        Score.text = player.Score.ToString("F1");

        var capacities = FarmController.GetAnimalCapacities(player.Farm);
        Sheep.text = player.Farm.PlacedAnimals[AnimalType.Sheep] + "/" + capacities[AnimalType.Sheep];
        Sheep.color = player.Farm.PlacedAnimals[AnimalType.Sheep] < player.Farm.RessourcePool.Animals[AnimalType.Sheep] ? Color.red : Color.white;

        Pig.text = player.Farm.PlacedAnimals[AnimalType.Pig] + "/" + capacities[AnimalType.Pig];
        Pig.color = player.Farm.PlacedAnimals[AnimalType.Pig] < player.Farm.RessourcePool.Animals[AnimalType.Pig] ? Color.red : Color.white;

        Cow.text = player.Farm.PlacedAnimals[AnimalType.Cow] + "/" + capacities[AnimalType.Cow];
        Cow.color = player.Farm.PlacedAnimals[AnimalType.Cow] < player.Farm.RessourcePool.Animals[AnimalType.Cow] ? Color.red : Color.white;

        Horse.text = player.Farm.PlacedAnimals[AnimalType.Horse] + "/" + capacities[AnimalType.Horse];
        Horse.color = player.Farm.PlacedAnimals[AnimalType.Horse] < player.Farm.RessourcePool.Animals[AnimalType.Horse] ? Color.red : Color.white;

        // Any takes only its capacity value.
        Any.text = capacities[AnimalType.Any].ToString();
    }

    /// <summary>
    /// Rewrites the wood, stone, reed and border counts from the resource pool after recalculating
    /// the score. This also replaces any preview text that TestInfos left on those labels.
    /// </summary>
    public void UpdateRessources(Player player)
    {
        GameLogicController.CalculatePlayerScore(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, new KeyValuePair<Guid, Player>(player.Id, player));

        Score.text = player.Score.ToString("F1");

        Wood.text = player.Farm.RessourcePool.Ressources[RessourceType.Wood].ToString();
        Stone.text = player.Farm.RessourcePool.Ressources[RessourceType.Stone].ToString();
        Reed.text = player.Farm.RessourcePool.Ressources[RessourceType.Reed].ToString();
        Border.text = player.Farm.RessourcePool.Borders.ToString();
    }

    /// <summary>
    /// Previews additionalRessources next to the current stocks without changing the model. A
    /// positive delta appends " + n" and a negative one appends " - |n|". A zero delta leaves that
    /// label's previous text alone, so UpdateRessources and UpdateAnimals are needed to clear the
    /// preview afterwards.
    /// </summary>
    public void TestInfos(Player player, RessourcePool additionalRessources, int stoneWoodStep)
    {
        var capacities = FarmController.GetAnimalCapacities(player.Farm);
        if (additionalRessources.Ressources[RessourceType.Wood] > 0)
        {
            Wood.text = player.Farm.RessourcePool.Ressources[RessourceType.Wood] + " + " + additionalRessources.Ressources[RessourceType.Wood];
        }
        if (additionalRessources.Ressources[RessourceType.Stone] > 0)
        {
            Stone.text = player.Farm.RessourcePool.Ressources[RessourceType.Stone] + " + " + additionalRessources.Ressources[RessourceType.Stone];
        }
        if (additionalRessources.Ressources[RessourceType.Reed] > 0)
        {
            Reed.text = player.Farm.RessourcePool.Ressources[RessourceType.Reed] + " + " + additionalRessources.Ressources[RessourceType.Reed];
        }
        if (additionalRessources.Borders > 0)
        {
            Border.text = player.Farm.RessourcePool.Borders + " + " + additionalRessources.Borders;
        }

        if (additionalRessources.Animals[AnimalType.Sheep] > 0)
        {
            // Gains on animals keep the placed/capacity form: 1/4 with 2 incoming reads "1/4 + 2".
            Sheep.text = player.Farm.PlacedAnimals[AnimalType.Sheep] + "/" + capacities[AnimalType.Sheep] + " + " +
                         additionalRessources.Animals[AnimalType.Sheep];
        }
        if (additionalRessources.Animals[AnimalType.Cow] > 0)
        {
            Cow.text = player.Farm.PlacedAnimals[AnimalType.Cow] + "/" + capacities[AnimalType.Cow] + " + " +
                            additionalRessources.Animals[AnimalType.Cow];
        }
        if (additionalRessources.Animals[AnimalType.Pig] > 0)
        {
            Pig.text = player.Farm.PlacedAnimals[AnimalType.Pig] + "/" + capacities[AnimalType.Pig] + " + " +
                            additionalRessources.Animals[AnimalType.Pig];
        }
        if (additionalRessources.Animals[AnimalType.Horse] > 0)
        {
            Horse.text = player.Farm.PlacedAnimals[AnimalType.Horse] + "/" + capacities[AnimalType.Horse] + " + " +
                            additionalRessources.Animals[AnimalType.Horse];
        }

        if (additionalRessources.Ressources[RessourceType.Wood] < 0)
        {
            // Losses print only the magnitude, so a wood delta of -3 on 5 wood reads "5 - 3".
            Wood.text = player.Farm.RessourcePool.Ressources[RessourceType.Wood] + " - " +
                        Mathf.Abs(additionalRessources.Ressources[RessourceType.Wood]);
        }
        if (additionalRessources.Ressources[RessourceType.Stone] < 0)
        {
            Stone.text = player.Farm.RessourcePool.Ressources[RessourceType.Stone] + " - " +
                         Mathf.Abs(additionalRessources.Ressources[RessourceType.Stone]);
        }
        if (additionalRessources.Ressources[RessourceType.Reed] < 0)
        {
            Reed.text = player.Farm.RessourcePool.Ressources[RessourceType.Reed] + " - " +
                        Mathf.Abs(additionalRessources.Ressources[RessourceType.Reed]);
        }
        if (additionalRessources.Borders < 0)
        {
            Border.text = player.Farm.RessourcePool.Borders + " - " + Mathf.Abs(additionalRessources.Borders);
        }

        if (additionalRessources.Animals[AnimalType.Sheep] < 0)
        {
            // For animal losses, the number after '/' is the animal count from the resource pool
            // rather than the capacity.
            Sheep.text = player.Farm.PlacedAnimals[AnimalType.Sheep] + "/" + player.Farm.RessourcePool.Animals[AnimalType.Sheep] + " - " +
                         Mathf.Abs(additionalRessources.Animals[AnimalType.Sheep]);
        }
        if (additionalRessources.Animals[AnimalType.Cow] < 0)
        {
            Cow.text = player.Farm.PlacedAnimals[AnimalType.Cow] + "/" + player.Farm.RessourcePool.Animals[AnimalType.Cow] + " - " +
                            Mathf.Abs(additionalRessources.Animals[AnimalType.Cow]);
        }
        if (additionalRessources.Animals[AnimalType.Pig] < 0)
        {
            Pig.text = player.Farm.PlacedAnimals[AnimalType.Pig] + "/" + player.Farm.RessourcePool.Animals[AnimalType.Pig] + " - " +
                            Mathf.Abs(additionalRessources.Animals[AnimalType.Pig]);
        }
        if (additionalRessources.Animals[AnimalType.Horse] < 0)
        {
            Horse.text = player.Farm.PlacedAnimals[AnimalType.Horse] + "/" + player.Farm.RessourcePool.Animals[AnimalType.Horse] + " - " +
                            Mathf.Abs(additionalRessources.Animals[AnimalType.Horse]);
        }

        // WoodStone is checked with ContainsKey first, unlike the other types. It is applied last,
        // so it overwrites the wood and stone texts set above. Each of the two stocks gets " -
        // (n)" only if it holds at least stoneWoodStep. With wood 3, stone 1, step 2 and WoodStone
        // -2, wood reads "3 - (2)" and stone keeps its earlier text.
        if (additionalRessources.Ressources.ContainsKey(RessourceType.WoodStone) && additionalRessources.Ressources[RessourceType.WoodStone] < 0)
        {
            if (player.Farm.RessourcePool.Ressources[RessourceType.Wood] >= stoneWoodStep)
            {
                Wood.text = player.Farm.RessourcePool.Ressources[RessourceType.Wood] + " - (" +
                            Mathf.Abs(additionalRessources.Ressources[RessourceType.WoodStone]) + ")";
            }
            if (player.Farm.RessourcePool.Ressources[RessourceType.Stone] >= stoneWoodStep)
            {
                Stone.text = player.Farm.RessourcePool.Ressources[RessourceType.Stone] + " - (" +
                             Mathf.Abs(additionalRessources.Ressources[RessourceType.WoodStone]) + ")";
            }
        }
    }

    /// <summary>
    /// Returns the label transform for reed, wood or stone; any other type, WoodStone included,
    /// throws.
    /// </summary>
    public Transform GetRessourceTransform(RessourceType key)
    {
        switch (key)
        {
            case RessourceType.Reed:
                return Reed.transform;
            case RessourceType.Wood:
                return Wood.transform;
            case RessourceType.Stone:
                return Stone.transform;
        }
        throw new Exception("Cant get transform of ressource: " + key);
    }

    /// <summary>
    /// Same lookup for the four animal labels; Any and any other value throw.
    /// </summary>
    public Transform GetAnimalTransform(AnimalType key)
    {
        switch (key)
        {
            case AnimalType.Sheep:
                return Sheep.transform;
            case AnimalType.Cow:
                return Cow.transform;
            case AnimalType.Pig:
                return Pig.transform;
            case AnimalType.Horse:
                return Horse.transform;
        }
        throw new Exception("Cant get transform of ressource: " + key);
    }

    public Transform GetBorderTransform()
    {
        return Border.transform;
    }

    /// <summary>
    /// Steps one animal's shown count by amount, starting from what the label currently reads
    /// rather than from the model, and clamps at the farm's placed count. With label "1/4", amount
    /// 2 and 2 placed, the sum is 3, clamped to 2, giving "2/4". There is no lower clamp. Only the
    /// text before the first '/' is parsed, so a preview suffix after the capacity does not affect
    /// it. Other animal types change nothing.
    /// </summary>
    public void UpdateSpecificAnimal(AnimalType animalType, int amount, Player player)
    {
        var capacities = FarmController.GetAnimalCapacities(player.Farm);
        int shownCount = 0;
        switch (animalType)
        {
            case AnimalType.Sheep:
                shownCount = Sheep.text.Split('/')[0].ToInt32() + amount;
                if (shownCount > player.Farm.PlacedAnimals[animalType]) shownCount = player.Farm.PlacedAnimals[animalType];
                Sheep.text = shownCount + "/" + capacities[animalType];
                // The colour is decided from the model counts, not from shownCount.
                Sheep.color = player.Farm.PlacedAnimals[AnimalType.Sheep] < player.Farm.RessourcePool.Animals[AnimalType.Sheep] ? Color.red : Color.white;
                break;
            case AnimalType.Pig:
                shownCount = Pig.text.Split('/')[0].ToInt32() + amount;
                if (shownCount > player.Farm.PlacedAnimals[animalType]) shownCount = player.Farm.PlacedAnimals[animalType];
                Pig.text = shownCount + "/" + capacities[animalType];
                Pig.color = player.Farm.PlacedAnimals[AnimalType.Pig] < player.Farm.RessourcePool.Animals[AnimalType.Pig] ? Color.red : Color.white;
                break;
            case AnimalType.Cow:
                shownCount = Cow.text.Split('/')[0].ToInt32() + amount;
                if (shownCount > player.Farm.PlacedAnimals[animalType]) shownCount = player.Farm.PlacedAnimals[animalType];
                Cow.text = shownCount + "/" + capacities[animalType];
                Cow.color = player.Farm.PlacedAnimals[AnimalType.Cow] < player.Farm.RessourcePool.Animals[AnimalType.Cow] ? Color.red : Color.white;
                break;
            case AnimalType.Horse:
                shownCount = Horse.text.Split('/')[0].ToInt32() + amount;
                if (shownCount > player.Farm.PlacedAnimals[animalType]) shownCount = player.Farm.PlacedAnimals[animalType];
                Horse.text = shownCount + "/" + capacities[animalType];
                Horse.color = player.Farm.PlacedAnimals[AnimalType.Horse] < player.Farm.RessourcePool.Animals[AnimalType.Horse] ? Color.red : Color.white;
                break;
        }
    }


    /// <summary>
    /// Recolours one animal label by the same red rule as UpdateAnimals and leaves its text
    /// unchanged; other types are ignored.
    /// </summary>
    public void UpdateSpecificAnimalColor(AnimalType animalType, Player player)
    {
        switch (animalType)
        {
            case AnimalType.Sheep:
                Sheep.color = player.Farm.PlacedAnimals[AnimalType.Sheep] < player.Farm.RessourcePool.Animals[AnimalType.Sheep] ? Color.red : Color.white;
                break;
            case AnimalType.Pig:
                Pig.color = player.Farm.PlacedAnimals[AnimalType.Pig] < player.Farm.RessourcePool.Animals[AnimalType.Pig] ? Color.red : Color.white;
                break;
            case AnimalType.Cow:
                Cow.color = player.Farm.PlacedAnimals[AnimalType.Cow] < player.Farm.RessourcePool.Animals[AnimalType.Cow] ? Color.red : Color.white;
                break;
            case AnimalType.Horse:
                Horse.color = player.Farm.PlacedAnimals[AnimalType.Horse] < player.Farm.RessourcePool.Animals[AnimalType.Horse] ? Color.red : Color.white;
                break;
        }
    }
}
