/*
 * Fills the matchmaking screen with this game's special buildings before the shared setup runs. It
 * asks the game hub for extra game data as JSON and deserializes it. For each selected building
 * name it shows the localized name and places a clickable, non-draggable HUD icon in the matching
 * slot. A click opens that building's info screen.
 */
using Assets._GarvoVoLibs.Net;
using Assets.Scripts.GameScreen;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ABVSpecific
{
    class ABVMatchmakingSelectManager : MatchmakingSelectManager
	{
		public RectTransform[] SpecialBuildings;
		public Text[] SpecialBuildingNames;
		public override void Init(bool automatchmake)
		{
			MessageManager.GameHub.GetAdditionalGameDataAsJson(new EmptySignal()).Done(delegate(StringSignal signal)
			{
				ABVAdditionalGameData additionalJsonData = JsonHelper.Deserialize<ABVAdditionalGameData>(signal.String);
				// The index i addresses SelectedBuildings, SpecialBuildingNames and
				// SpecialBuildings together. Both arrays need at least as many entries as there
				// are selected buildings.
				for (int i = 0; i < additionalJsonData.SelectedBuildings.Count; i++)
				{
					// Enum.Parse throws if the string matches no BuildingType name. That would
					// stop the loop and skip base.Init.
					BuildingType buildingtype = (BuildingType)System.Enum.Parse(typeof(BuildingType), additionalJsonData.SelectedBuildings[i]);
					// The localization key is built from the enum name. For a type named X, the
					// key is "BuildingX_Name".
					SpecialBuildingNames[i].text = ScriptLocalization.Get("Building" + buildingtype + "_Name");
					GameObject building = TrashMan.spawn(PrefabHolder._.GetBuildingHUD(buildingtype), default(Vector3), default(Quaternion));
					building.GetComponent<HUDObjectDragHandler>().enabled = false;
					RectTransform buildingrect = building.GetComponent<RectTransform>();
					building.transform.SetParent(SpecialBuildings[i]);
					buildingrect.anchoredPosition = new Vector2(30, -27);
					buildingrect.sizeDelta = new Vector2(60,60);
					building.transform.localScale = new Vector3(1, 1, 1);
					buildingrect.localPosition = default(Vector3);
					Button button = building.AddComponent<Button>();
					// buildingtype is declared inside the loop body, so each lambda captures its
					// own copy. Every button reports its own building.
					button.onClick.AddListener(()=>Clicked(buildingtype));

				}
				// Runs inside the callback, so the base setup starts only after the building data
				// has arrived and the icons are placed.
				base.Init(automatchmake);
			});
		}
		void Clicked(BuildingType buildingType)
		{
			zfMonoBehaviourSingleton<InfoScreen>.Instance.ShowBuildingInfo(buildingType);
		}
	}
}
