/*
 * Shows the shared village action fields: how many resources and animals wait on each one. Start
 * builds two lookups from action field type to the transforms of that field's count text and of
 * its top. Other code uses these lookups through the two getters, which need Start to have run
 * first. UpdateInfo writes the current game's pools, counters and animal counts into the displays
 * and refreshes every worker drop handler.
 */
using UnityEngine;
using ddNet.Logic.ABV.Model;
using Assets.Scripts.GameScreen;

public class DorfManager : zfMonoBehaviourSingleton<DorfManager>
{

	/// <summary>
	/// Displays holding a single count each.
	/// </summary>
	[SerializeField]
	DorfFieldSingle
		Holz3Data,
		Holz1Data,
		Stein1Data,
		Stein2Data,
		TrogData,
		StallData;

	/// <summary>
	/// Displays holding two counts each; the first text is the one registered for the field.
	/// </summary>
	[SerializeField]
	DorfFieldDouble
		ErweiternData,
		SchilfSchafData,
		SchweinSchafData,
		RindSchweinData,
		PferdSchafData;


	/// <summary>
	/// Refreshed at the end of each UpdateInfo.
	/// </summary>
	public WorkerDropHandler[] DropHandlers;

	/// <summary>
	/// Both maps are filled in Start with the same 11 field types. They are null until Start runs,
	/// and any other type throws KeyNotFoundException in the getters.
	/// </summary>
	System.Collections.Generic.Dictionary<ActionFieldType, Transform> fieldressourcetransforms;
	System.Collections.Generic.Dictionary<ActionFieldType, Transform> fieldressourcetoptransforms;

	// Use this for initialization
	public void Start ()
	{
		fieldressourcetransforms = new System.Collections.Generic.Dictionary<ActionFieldType, Transform>();
        fieldressourcetransforms[ActionFieldType.Forestry] = Holz3Data.ValueText.transform;
        fieldressourcetransforms[ActionFieldType.Farm] = Holz1Data.ValueText.transform;
		fieldressourcetransforms[ActionFieldType.CollectionSite] = Stein1Data.ValueText.transform;
		fieldressourcetransforms[ActionFieldType.Quarry] = Stein2Data.ValueText.transform;
		fieldressourcetransforms[ActionFieldType.FutterTrog] = TrogData.ValueText.transform;
		fieldressourcetransforms[ActionFieldType.Stallstallung] = StallData.ValueText.transform;
		// Two-value fields map to their first text, so the ClayPit entry points at the reed count
		// and not the sheep count.
		fieldressourcetransforms[ActionFieldType.EarnFarmFields] = ErweiternData.firstValueText.transform;
        fieldressourcetransforms[ActionFieldType.ClayPit] = SchilfSchafData.firstValueText.transform;
		fieldressourcetransforms[ActionFieldType.Breeding] = SchweinSchafData.firstValueText.transform;
		fieldressourcetransforms[ActionFieldType.Swamp] = RindSchweinData.firstValueText.transform;
		fieldressourcetransforms[ActionFieldType.Fishing] = PferdSchafData.firstValueText.transform;

		fieldressourcetoptransforms = new System.Collections.Generic.Dictionary<ActionFieldType, Transform>();
		fieldressourcetoptransforms[ActionFieldType.Forestry] = Holz3Data.TopTransform;
		fieldressourcetoptransforms[ActionFieldType.Farm] = Holz1Data.TopTransform;
		fieldressourcetoptransforms[ActionFieldType.CollectionSite] = Stein1Data.TopTransform;
		fieldressourcetoptransforms[ActionFieldType.Quarry] = Stein2Data.TopTransform;
		fieldressourcetoptransforms[ActionFieldType.FutterTrog] = TrogData.TopTransform;
		fieldressourcetoptransforms[ActionFieldType.Stallstallung] = StallData.TopTransform;
		fieldressourcetoptransforms[ActionFieldType.EarnFarmFields] = ErweiternData.TopTransform;
		fieldressourcetoptransforms[ActionFieldType.ClayPit] = SchilfSchafData.TopTransform;
		fieldressourcetoptransforms[ActionFieldType.Breeding] = SchweinSchafData.TopTransform;
		fieldressourcetoptransforms[ActionFieldType.Swamp] = RindSchweinData.TopTransform;
		fieldressourcetoptransforms[ActionFieldType.Fishing] = PferdSchafData.TopTransform;

    }

    public void UpdateInfo(Game game)
	{
        // Each lookup uses the dictionary indexer, so a game without one of these fields or pool
        // keys throws KeyNotFoundException.
        Holz3Data.SetValue(
            game.ActionFields[ActionFieldType.Forestry].RessourcePool.Ressources[RessourceType.Wood]);

        Holz1Data.SetValue(
            game.ActionFields[ActionFieldType.Farm].RessourcePool.Ressources[RessourceType.Wood]); 
        Stein1Data.SetValue(
            game.ActionFields[ActionFieldType.CollectionSite].RessourcePool.Ressources[RessourceType.Stone]); 
        Stein2Data.SetValue(
            game.ActionFields[ActionFieldType.Quarry].RessourcePool.Ressources[RessourceType.Stone]); 
        // These two fields show game-wide counters instead of a resource pool.
        TrogData.SetValue(game.FutterTrogLeft);
		StallData.SetValue(game.StallStallungLeft);
        // Shows the field's Borders pool next to the number of expansions left.
        ErweiternData.SetValue(
            game.ActionFields[ActionFieldType.EarnFarmFields].RessourcePool.Borders, 
                game.EarnFarmFieldsLeft);

		// Both expansion elements hide when EarnFarmFieldsLeft reaches 0.
		ErweiternData.Expand.SetActive(game.EarnFarmFieldsLeft > 0);
		ErweiternData.ExpandText.SetActive(game.EarnFarmFieldsLeft > 0);

        SchilfSchafData.SetValue(
            game.ActionFields[ActionFieldType.ClayPit].RessourcePool.Ressources[RessourceType.Reed],
            game.ActionFields[ActionFieldType.ClayPit].RessourcePool.Animals[AnimalType.Sheep]); 

        SchweinSchafData.SetValue(
            game.ActionFields[ActionFieldType.Breeding].RessourcePool.Animals[AnimalType.Pig], 
            game.ActionFields[ActionFieldType.Breeding].RessourcePool.Animals[AnimalType.Sheep]); 

        RindSchweinData.SetValue(
            game.ActionFields[ActionFieldType.Swamp].RessourcePool.Animals[AnimalType.Cow],
            game.ActionFields[ActionFieldType.Swamp].RessourcePool.Animals[AnimalType.Pig]); 

        PferdSchafData.SetValue(
            game.ActionFields[ActionFieldType.Fishing].RessourcePool.Animals[AnimalType.Horse],
            game.ActionFields[ActionFieldType.Fishing].RessourcePool.Animals[AnimalType.Sheep]); 

        // Each double field's animator gets the whole animal pool, so it sees all animal types and
        // not only the two shown as numbers.
        SchilfSchafData.GetComponent<AnimalAnimator>().UpdateAnimalCounts(
            game.ActionFields[ActionFieldType.ClayPit].RessourcePool.Animals);

        SchweinSchafData.GetComponent<AnimalAnimator>().UpdateAnimalCounts(
            game.ActionFields[ActionFieldType.Breeding].RessourcePool.Animals);

        RindSchweinData.GetComponent<AnimalAnimator>().UpdateAnimalCounts(
            game.ActionFields[ActionFieldType.Swamp].RessourcePool.Animals);

        PferdSchafData.GetComponent<AnimalAnimator>().UpdateAnimalCounts(
            game.ActionFields[ActionFieldType.Fishing].RessourcePool.Animals);

        // The drop handlers are refreshed last, after all the counts are written.
        foreach (WorkerDropHandler dh in DropHandlers)
		{
			dh.UpdateDisplay();
		}
	}

	public Transform GetFieldRessourceTransform(ActionFieldType fieldType)
	{
		// Returns the count text for the field type; the field must be one of the 11 types added
		// in Start.
		return fieldressourcetransforms[fieldType];
	}

	public Transform GetFieldRessourceTopTransform(ActionFieldType fieldType)
	{
		// Returns the top transform; the same 11 field types apply.
		return fieldressourcetoptransforms[fieldType];
	}

	/// <summary>
	/// Can be run from the inspector's context menu to redraw from the current game data.
	/// </summary>
	[ContextMenu("TestDisplay")]
	public void TestDisplay()
	{
		UpdateInfo(GameHolder._.GetCurrentGameData().Data);
	}
}
