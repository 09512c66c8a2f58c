using System;
using System.Linq;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The farm part of the game screen: both farms with their rows of fields and fences, the side
    /// panels, the village fields with their drop handlers and counters, the placement and choice
    /// panels, and the prefabs they spawn. Everything the engine's placeholders cannot give is set
    /// here: arrays, references between the scene's own scripts, prefab layouts and inspector values.
    /// </summary>
    public static class FarmScene
    {
        /// <summary>Field columns, vertical fence rows and horizontal fence rows of one farm.</summary>
        public const int FieldRowCount = 12, VerticalBorderRowCount = 13, HorizontalBorderRowCount = 12;

        /// <summary>
        /// Builds the farm part under screen (the game screen's object) and its prefabs under prefabs
        /// (an inactive holder), and joins it to the game screen's manager.
        /// </summary>
        public static void Build(Transform screen, Transform prefabs, MainGameScreenManager gameScreen)
        {
            BuildPrefabHolder(prefabs);
            var figures = AnimalFigures(prefabs);

            var left = BuildFarm("Left Farm", screen, figures);
            var right = BuildFarm("Right Farm", screen, figures);
            gameScreen.LeftPlayArea = left;
            gameScreen.RightPlayArea = right;
            gameScreen.LeftPlayerInfos = SidePanel("Left Player Infos", screen);
            gameScreen.RightPlayerInfos = SidePanel("Right Player Infos", screen);
            var endTurn = Button<EndTurnButton>("End Turn", screen);
            Scene.Wire(endTurn.GetComponent<Button>(), endTurn, "Clicked");
            gameScreen.EndTurnButton = endTurn;
            var confirm = Button<ActionButton>("Confirm", screen);
            Scene.Wire(confirm.GetComponent<Button>(), confirm, "Clicked");
            Host.Set(gameScreen, "confirmButton", confirm);
            var undo = Button<ActionButton>("Undo", screen);
            Scene.Wire(undo.GetComponent<Button>(), undo, "Clicked");
            Host.Set(gameScreen, "undoButton", undo);

            BuildVillage(screen, figures);
            BuildPanels(screen, prefabs, gameScreen);
        }

        // ---- farms ---------------------------------------------------------------------------

        /// <summary>
        /// One farm: 12 field columns of three fields, 13 rows of three vertical fences and 12 rows of
        /// four horizontal fences, and the two edges a new column can be dropped on.
        /// </summary>
        static PlayerAreaManager BuildFarm(string name, Transform screen, GameObject[] figures)
        {
            var farm = Child(name, screen, typeof(PlayerAreaManager), typeof(ScrollRect));
            var area = farm.GetComponent<PlayerAreaManager>();
            area.ScrollRect = farm.GetComponent<ScrollRect>();
            area.FieldRows = Enumerable.Range(0, FieldRowCount).Select(i =>
            {
                var row = Child("Field Column " + i, farm.transform, typeof(FieldRow)).GetComponent<FieldRow>();
                row.TopField = Field("Top Field", row.transform, figures);
                row.MiddleField = Field("Middle Field", row.transform, figures);
                row.BottomField = Field("Bottom Field", row.transform, figures);
                return row;
            }).ToArray();
            area.VerticalBorderRows = Enumerable.Range(0, VerticalBorderRowCount).Select(i =>
            {
                var row = Child("Vertical Fences " + i, farm.transform, typeof(VerticalBorderRow)).GetComponent<VerticalBorderRow>();
                row.TopBorder = Fence("Top Fence", row.transform);
                row.MiddleBorder = Fence("Middle Fence", row.transform);
                row.BottomBorder = Fence("Bottom Fence", row.transform);
                return row;
            }).ToArray();
            area.HorizontalBorderRows = Enumerable.Range(0, HorizontalBorderRowCount).Select(i =>
            {
                var row = Child("Horizontal Fences " + i, farm.transform, typeof(HorizontalBorderRow)).GetComponent<HorizontalBorderRow>();
                row.TopBorder = Fence("Top Fence", row.transform);
                row.MiddleTopBorder = Fence("Middle Top Fence", row.transform);
                row.MiddleBottomBorder = Fence("Middle Bottom Fence", row.transform);
                row.BottomBorder = Fence("Bottom Fence", row.transform);
                return row;
            }).ToArray();
            foreach (var direction in new[] { BorderDirection.Left, BorderDirection.Right })
            {
                Child("Expand " + direction, farm.transform, typeof(Image), typeof(NewRowDropHandler)).GetComponent<NewRowDropHandler>().Direction = direction;
            }
            return area;
        }

        /// <summary>
        /// A field: its image, the inactive image (child 0), the bushes a building is drawn above
        /// (child 1) and the holder of its animal counters (child 2), which FarmFieldGO expects.
        /// </summary>
        static FarmFieldGO Field(string name, Transform row, GameObject[] figures)
        {
            var go = Child(name, row, typeof(Image), typeof(FarmFieldGO), typeof(FarmFieldDropHandler), typeof(AnimalAnimator));
            var inactive = Child("Inactive", go.transform, typeof(Image));
            Child("Bushes", go.transform);
            var animals = Child("Animals", go.transform);
            var field = go.GetComponent<FarmFieldGO>();
            field.ActiveImage = go.GetComponent<Image>();
            field.InactiveImage = inactive.GetComponent<Image>();
            Host.Set(field, "animalAmountsTransform", animals.transform);
            Figures(go.GetComponent<AnimalAnimator>(), figures);
            Host.Set(go.GetComponent<AnimalAnimator>(), "childindex", 2);
            return field;
        }

        /// <summary>A fence slot: the click and drop target with its fence image as child 0.</summary>
        static BorderGO Fence(string name, Transform row)
        {
            var go = Child(name, row, typeof(BorderGO), typeof(BorderDropHandler));
            var border = go.GetComponent<BorderGO>();
            border.BorderImage = Child("Fence", go.transform, typeof(Image)).GetComponent<Image>();
            return border;
        }

        /// <summary>
        /// A side panel (its own animator, which the running player's flag drives) with the two
        /// separator colours, first player's then second player's.
        /// </summary>
        static PlayerSideInfos SidePanel(string name, Transform screen)
        {
            var go = Child(name, screen, typeof(Animator), typeof(PlayerSideInfos));
            var infos = go.GetComponent<PlayerSideInfos>();
            Host.Set(infos, "Trenners", new Image[0]);
            Host.Set(infos, "TrennerColors", new[] { new Color(0.2f, 0.4f, 0.9f, 1f), new Color(0.9f, 0.3f, 0.2f, 1f) });
            return infos;
        }

        // ---- village -------------------------------------------------------------------------

        /// <summary>
        /// The village fields: one drop handler per field type, in DropHandlers at the index of its
        /// ActionFieldType (WorkerPlacementManager.AnimateWorker indexes it so; index 0, None, holds
        /// the wood-3 field once more), the first special-building slot's handler also taking the
        /// second slot (its children 9 and 10 show the second slot's workers), and their counters.
        /// </summary>
        static void BuildVillage(Transform screen, GameObject[] figures)
        {
            var village = Child("Village", screen, typeof(DorfManager));
            var dorf = village.GetComponent<DorfManager>();
            var types = new[]
            {
                ActionFieldType.Forestry, ActionFieldType.Farm, ActionFieldType.CollectionSite, ActionFieldType.Quarry,
                ActionFieldType.FutterTrog, ActionFieldType.Stallstallung, ActionFieldType.EarnFarmFields, ActionFieldType.ClayPit,
                ActionFieldType.Breeding, ActionFieldType.Swamp, ActionFieldType.Fishing, ActionFieldType.Fortress
            };
            var handlers = new WorkerDropHandler[(int)ActionFieldType.Fortress + 1];
            foreach (var type in types)
            {
                var go = Child("Field " + type, village.transform, typeof(Image), typeof(WorkerDropHandler));
                var handler = go.GetComponent<WorkerDropHandler>();
                Host.Set(handler, "fieldType", type);
                handler.InactiveImage = Child("Inactive", go.transform, typeof(Image)).GetComponent<Image>();
                handler.WorkerImageP1 = Child("Worker P1", go.transform, typeof(Image)).GetComponent<Image>();
                handler.WorkerImageP2 = Child("Worker P2", go.transform, typeof(Image)).GetComponent<Image>();
                if (type == ActionFieldType.Fortress)
                {
                    while (go.transform.childCount < 9) Child("Slot", go.transform);
                    Child("Worker P1 (second slot)", go.transform, typeof(Image));
                    Child("Worker P2 (second slot)", go.transform, typeof(Image));
                }
                var info = Button<ActionfieldInfoButton>("Info", go.transform);
                info.FieldType = type == ActionFieldType.Fortress ? ActionFieldType.SpecialBuilding : type;
                Scene.Wire(info.GetComponent<Button>(), info, "Clicked");
                handlers[(int)type] = handler;
            }
            handlers[0] = handlers[(int)ActionFieldType.Forestry];
            dorf.DropHandlers = handlers;

            foreach (var counter in new[] { "Holz3Data", "Holz1Data", "Stein1Data", "Stein2Data", "TrogData", "StallData" })
            {
                var go = Child(counter, village.transform, typeof(DorfFieldSingle));
                var single = go.GetComponent<DorfFieldSingle>();
                single.TopTransform = Child("Top", go.transform).transform;
                single.ValueText = Child("Value", Child("Badge", go.transform).transform, typeof(Text)).GetComponent<Text>();
                Host.Set(dorf, counter, single);
            }
            foreach (var counter in new[] { "ErweiternData", "SchilfSchafData", "SchweinSchafData", "RindSchweinData", "PferdSchafData" })
            {
                var go = Child(counter, village.transform, typeof(DorfFieldDouble), typeof(AnimalAnimator));
                var dbl = go.GetComponent<DorfFieldDouble>();
                dbl.TopTransform = Child("Top", go.transform).transform;
                dbl.firstValueText = Child("Value", Child("First Badge", go.transform).transform, typeof(Text)).GetComponent<Text>();
                dbl.secondValueText = Child("Value", Child("Second Badge", go.transform).transform, typeof(Text)).GetComponent<Text>();
                Figures(go.GetComponent<AnimalAnimator>(), figures);
                Host.Set(dorf, counter, dbl);
            }
        }

        // ---- panels --------------------------------------------------------------------------

        /// <summary>
        /// The placement, choice and info panels with the prefabs they spawn (a prefab's last child
        /// takes the draggable piece; pieces drag in both directions; a choice is a button wired to
        /// its Clicked); the panels that pop up start hidden, each with its close button, and each
        /// side panel has a button that opens its player's score breakdown.
        /// </summary>
        static void BuildPanels(Transform screen, Transform prefabs, MainGameScreenManager gameScreen)
        {
            var borders = Child("Border Placement", screen, typeof(BorderPlacementManager)).GetComponent<BorderPlacementManager>();
            Host.Set(borders, "FreeBorderPrefab", Counter("Free Fences", prefabs));
            Host.Set(borders, "WoodForBorderPrefab", Counter("Fences For Wood", prefabs));
            Host.Set(borders, "StoneForBorderPrefab", Counter("Fences For Stone", prefabs));

            var troughs = Child("Trough Placement", screen, typeof(FuttertrogPlacementManager)).GetComponent<FuttertrogPlacementManager>();
            Host.Set(troughs, "FreeFutterTrogPrefab", Counter("Free Troughs", prefabs));
            Host.Set(troughs, "WoodForFutterTrogPrefab", Counter("Troughs For Wood", prefabs));

            var stalls = Child("Stall Upgrade Placement", screen, typeof(StallUpgradePlacementManager)).GetComponent<StallUpgradePlacementManager>();
            Host.Set(stalls, "buildingAmountPrefab", Counter("Stall Upgrades", prefabs));
            Child("Dwelling Upgrade Placement", screen, typeof(WohnhuetteUpgradePlacementManager));
            Child("Building Placement", screen, typeof(BuildingPlacementManager));
            var rows = Child("New Row Placement", screen, typeof(NewRowPlacementManager)).GetComponent<NewRowPlacementManager>();
            Host.Set(rows, "newRowPrefab", Piece("NewRowHUD", prefabs));

            var workers = Child("Worker Placement", screen, typeof(WorkerPlacementManager)).GetComponent<WorkerPlacementManager>();
            Host.Set(workers, "WorkerP1Prefab", Worker("Worker P1", prefabs));
            Host.Set(workers, "WorkerP2Prefab", Worker("Worker P2", prefabs));

            var animalChoice = Child("Animal Choice", screen, typeof(AnimalChoiceManager)).GetComponent<AnimalChoiceManager>();
            foreach (var kind in new[] { AnimalType.Pig, AnimalType.Sheep, AnimalType.Cow, AnimalType.Horse })
            {
                var button = Child(kind + " Choice", prefabs, typeof(Image), typeof(Button), typeof(AnimalButton));
                Host.Set(button.GetComponent<AnimalButton>(), "AnimalType", kind);
                Scene.Wire(button.GetComponent<Button>(), button.GetComponent<AnimalButton>(), "Clicked");
                Host.Set(animalChoice, kind + "Prefab", button);
            }
            var ressourceChoice = Child("Ressource Choice", screen, typeof(RessourceChoiceManager)).GetComponent<RessourceChoiceManager>();
            foreach (var kind in new[] { RessourceType.Stone, RessourceType.Wood, RessourceType.Reed })
            {
                var button = Child(kind + " Choice", prefabs, typeof(Image), typeof(Button), typeof(RessourceButton));
                button.GetComponent<RessourceButton>().RessourceType = kind;
                Scene.Wire(button.GetComponent<Button>(), button.GetComponent<RessourceButton>(), "Clicked");
                Host.Set(ressourceChoice, kind + "ButtonPrefab", button);
            }

            var tray = Child("Animal Zone", screen, typeof(AnimalZoneManager)).GetComponent<AnimalZoneManager>();
            foreach (var kind in new[] { AnimalType.Cow, AnimalType.Sheep, AnimalType.Horse, AnimalType.Pig })
            {
                var go = Child(kind + " Tray", tray.transform, typeof(Image), typeof(CanvasGroup), typeof(AnimalHUDDragHandler));
                var drag = go.GetComponent<AnimalHUDDragHandler>();
                drag.AnimalType = kind;
                drag.DragTriggerDir = DragTriggerDir.Both;
                Host.Set(tray, kind + "DragHandler", drag);
                Host.Set(tray, kind + "AmountText", Child("Amount", go.transform, typeof(Text)).GetComponent<Text>());
            }

            var chooser = Child("Special Building Chooser", screen, typeof(zfUGUITweener), typeof(ScrollRect), typeof(SpecialBuildingChooserManager)).GetComponent<SpecialBuildingChooserManager>();
            chooser.ScrollRect = chooser.GetComponent<ScrollRect>();
            chooser.Content = Child("Content", chooser.transform).transform;
            Scene.Wire(UIButton("Close Chooser", chooser.transform), chooser, "ExitClicked");
            Child("Additional Actions", screen, typeof(AdditionalActionsManager));
            var info = Child("Info Screen", screen, typeof(zfUGUITweener), typeof(InfoScreen)).GetComponent<InfoScreen>();
            Scene.Wire(UIButton("Close Info", info.transform), info, "Hide");
            var score = Child("Score Display", screen, typeof(zfUGUITweener), typeof(ScoreDisplayManager)).GetComponent<ScoreDisplayManager>();
            Scene.Wire(UIButton("Close Score", score.transform), score, "Hide");
            Scene.Wire(UIButton("Left Score", gameScreen.LeftPlayerInfos.transform), score, "EnterScoreDisplayClicked", 0);
            Scene.Wire(UIButton("Right Score", gameScreen.RightPlayerInfos.transform), score, "EnterScoreDisplayClicked", 1);
            Host.HideAfterStart(chooser.gameObject, info.gameObject, score.gameObject);
            Child("Resource Mover", screen, typeof(ResourceMover));
        }

        /// <summary>A counter prefab: its amount text, and last the slot the draggable piece sits in.</summary>
        static GameObject Counter(string name, Transform prefabs)
        {
            var go = Child(name, prefabs, typeof(BorderAmountLabel));
            go.GetComponent<BorderAmountLabel>().AmountText = Child("Amount", go.transform, typeof(Text)).GetComponent<Text>();
            Child("Slot", go.transform);
            return go;
        }

        /// <summary>A draggable HUD piece (the name is what the ghost lookup reads).</summary>
        static GameObject Piece(string name, Transform prefabs)
        {
            var go = Child(name, prefabs, typeof(Image), typeof(CanvasGroup), typeof(HUDObjectDragHandler));
            go.GetComponent<HUDObjectDragHandler>().DragTriggerDir = DragTriggerDir.Both;
            return go;
        }

        static GameObject Worker(string name, Transform prefabs)
        {
            var go = Piece(name, prefabs);
            var image = go.AddComponent<WorkerImage>();
            image.Image1W = Child("One", go.transform, typeof(Image));
            image.Image2W = Child("Two", go.transform, typeof(Image));
            image.Image3W = Child("Three", go.transform, typeof(Image));
            return go;
        }

        // ---- prefabs -------------------------------------------------------------------------

        /// <summary>
        /// PrefabHolder with one prefab per field, named as the field: buildings (named as their
        /// BuildingType, which a field's click parses), ghosts, small HUD pieces (draggable; the ghost
        /// lookup reads their names), big HUD cards (a chooser button for the building with a
        /// "Checkmark" child and the two owner markers last), counter tokens with their number, the
        /// fence target, the animal counter of a field and the two optional-action buttons (cards and
        /// action buttons wired to their Clicked).
        /// </summary>
        static void BuildPrefabHolder(Transform prefabs)
        {
            var holder = new GameObject("PrefabHolder").AddComponent<PrefabHolder>();
            var additionalActionButton = typeof(PrefabHolder).Assembly.GetType("Assets.Scripts.GameScreen.HUD.AdditionalActionButton");
            foreach (var field in typeof(PrefabHolder).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            {
                var name = field.Name;
                GameObject go;
                if (name.EndsWith("BigHUD"))
                {
                    go = Child(name, prefabs, typeof(Image), typeof(Button), typeof(SpecialBuildingChoiceButton));
                    Host.Set(go.GetComponent<SpecialBuildingChoiceButton>(), "BuildingType", BuildingTypeOf(name.Substring(0, name.Length - "BigHUD".Length)));
                    Scene.Wire(go.GetComponent<Button>(), go.GetComponent<SpecialBuildingChoiceButton>(), "Clicked");
                    Child("Checkmark", go.transform, typeof(Image));
                    Child("Owner P1", go.transform, typeof(Image));
                    Child("Owner P2", go.transform, typeof(Image));
                }
                else if (name.EndsWith("HUD"))
                {
                    go = Piece(name, prefabs);
                }
                else if (name.EndsWith("Vignette"))
                {
                    go = Child(name, prefabs, typeof(Image));
                    Child("Amount", go.transform, typeof(Text));
                }
                else if (name.EndsWith("Action"))
                {
                    go = Child(name, prefabs, typeof(Image), typeof(Button), additionalActionButton);
                    Host.Set(go.GetComponent(additionalActionButton), "ActionType", name.Substring(0, name.Length - "Action".Length));
                    Scene.Wire(go.GetComponent<Button>(), go.GetComponent(additionalActionButton), "Clicked");
                }
                else if (name == "AnimalAmount")
                {
                    go = Child(name, prefabs, typeof(Image), typeof(CanvasGroup), typeof(AnimalAmount), typeof(Animal3DDragHandler));
                    go.GetComponent<AnimalAmount>().Amount = Child("Amount", go.transform, typeof(Text)).GetComponent<Text>();
                    foreach (var icon in new[] { "AnyTypeImage", "SheepTypeImage", "PigTypeImage", "CowTypeImage", "HorseTypeImage" })
                    {
                        Host.Set(go.GetComponent<AnimalAmount>(), icon, Child(icon, go.transform, typeof(Image)).GetComponent<Image>());
                    }
                }
                else if (name == "BorderTarget" || name == "FutterTrog" || name.EndsWith("Ghost"))
                {
                    go = Child(name, prefabs, typeof(Image));
                }
                else
                {
                    go = Child(BuildingTypeOf(name).ToString(), prefabs, typeof(Image));
                }
                field.SetValue(holder, go);
            }
        }

        /// <summary>The BuildingType a prefab field names (the enum spells one of them with an "e").</summary>
        static BuildingType BuildingTypeOf(string name)
        {
            return name == "Wildschweingehege" ? BuildingType.Wildschweinegehege : (BuildingType)Enum.Parse(typeof(BuildingType), name);
        }

        /// <summary>The figures an animal animator walks about (sheep, pig, cow, horse).</summary>
        static GameObject[] AnimalFigures(Transform prefabs)
        {
            return new[] { "Sheep", "Pig", "Cow", "Horse" }.Select(n => Child(n + " Figure", prefabs, typeof(Image))).ToArray();
        }

        /// <summary>Gives an animator its figures and lets them wander: decisions every 1-3 s, 20-40 units/s.</summary>
        static void Figures(AnimalAnimator animator, GameObject[] figures)
        {
            Host.Set(animator, "SheepPrefab", figures[0]);
            Host.Set(animator, "PigPrefab", figures[1]);
            Host.Set(animator, "CowPrefab", figures[2]);
            Host.Set(animator, "HorsePrefab", figures[3]);
            Host.Set(animator, "minDecisionTime", 1);
            Host.Set(animator, "maxDecisionTime", 3);
            Host.Set(animator, "minRotationVariant", -45);
            Host.Set(animator, "maxRotationVariant", 45);
            Host.Set(animator, "minSpeed", 20);
            Host.Set(animator, "maxSpeed", 40);
            Host.Set(animator, "waitChance", 50);
            foreach (var side in new[] { "bottom", "top", "left", "right" })
            {
                Host.Set(animator, side + "MovementPercentage0to1", 0.8f);
            }
        }

        /// <summary>A scene button; the caller wires the click (the scene's listener).</summary>
        static Button UIButton(string name, Transform parent)
        {
            return Child(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        }

        /// <summary>A scene button with its script; the caller wires the click to it (the scene's listener).</summary>
        static T Button<T>(string name, Transform parent) where T : Component
        {
            return Child(name, parent, typeof(Image), typeof(Button), typeof(T)).GetComponent<T>();
        }

        static GameObject Child(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            foreach (var type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }
    }
}
