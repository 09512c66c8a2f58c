/*
 * Second step of the new-game menu for this game. Both the local and custom entry points remember
 * which path was chosen and open the setup screen. Continuing later calls the matching base
 * method. The setup screen offers two mutually exclusive options, the expansion and a custom
 * building selection. They are usable only when the store reports an owned product or Steam is
 * initialized, and otherwise lead to the DLC store. Choices are kept in PlayerPrefs as 0/1 flags
 * under "Expansion1Selected" and "CustomSelected".
 */
using System.Linq;
using Assets.Scripts.GameScreen;
using Stores;
using ddNet.Logic.ABV.Model;
using Promises;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ABVSpecific
{
	class ABVNewGameManager : NewGameManager
    {
        public Button Expansion1Button;
        public GameObject Expansion1CheckBox ;
        public Text Expansion1PurchaseText;
        public Image Expansion1Checkmark;
        public Button CustomButton;
        public GameObject CustomCheckBox ;
        public Text CustomPurchaseText;
        public Image CustomCheckmark;
        public Text ConfirmButtonText;

        /// <summary>
        /// Number of custom buildings picked in the custom panel. Four or more makes the custom
        /// selection count as complete.
        /// </summary>
        private int _customBuildingsSelected;
        [SerializeField]
        private Text CustomSelectedAmount;
        public SpecialBuildingChoiceButton[] SpecialBuildings;

        [SerializeField]
        private zfUGUITweener CustomTweener;
        /// <summary>
        /// Set by LocalClicked or CustomClicked and read by ClickContinue to choose which base
        /// method to run.
        /// </summary>
        private bool localgame;


        public int CustomBuildingsSelected {
            get { return _customBuildingsSelected; }
            // Besides storing the value, the setter refreshes the label and the confirm text. For
            // example, 3 turns it red with "Continue without addon", while 4 turns it green with
            // "Confirm".
            set 
			{ 
				_customBuildingsSelected = value;
				CustomSelectedAmount.text = value.ToString();
				if (_customBuildingsSelected < 4) 
				{
					CustomSelectedAmount.color = Color.red;
					ConfirmButtonText.text = ScriptLocalization.Get("Continue without addon");

				}
				else {
					CustomSelectedAmount.color = Color.green;
					ConfirmButtonText.text = ScriptLocalization.Get("Confirm");
				}
			}
        }


		/// <summary>
		/// Overrides the base but does not call it yet. base.LocalClicked runs only when
		/// ClickContinue is pressed.
		/// </summary>
		public override void LocalClicked()
		{
			localgame = true;
			zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
            InitSecondStep();
            zfTransitionQueueManager.Instance.Play("MenuToCustomSetup");
		}

        public override void CustomClicked()
        {
			localgame = false;
            zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
            InitSecondStep();
            zfTransitionQueueManager.Instance.Play("MenuToCustomSetup");
        }

        public void InitSecondStep()
        {
            // Listeners are cleared first so that reopening this step does not stack a second
            // handler on each button.
            Expansion1Button.onClick.RemoveAllListeners();
            CustomButton.onClick.RemoveAllListeners();
            zfMonoBehaviourSingleton<IAPStore>.Instance.MyOfflineIAPS().Done(result =>
            {
                bool alreadyBought = false;
                var products = result.OwnedProducts();
                // Either condition counts as ownership. Any owned product at all qualifies, not
                // only the expansion.
                if (SteamManager.Initialized || products.Count > 0)
                {
                    alreadyBought = true;
                }

                if (!alreadyBought)
                {
                    // Without ownership, stored selections are reset so that an earlier choice
                    // cannot carry into the new game.
                    PlayerPrefs.SetInt("Expansion1Selected", 0);
                    PlayerPrefs.SetInt("CustomSelected", 0);
                }

                
                Expansion1CheckBox.SetActive(alreadyBought);
                Expansion1PurchaseText.gameObject.SetActive(!alreadyBought);
                Expansion1Checkmark.gameObject.SetActive(PlayerPrefs.GetInt("Expansion1Selected", 0) == 1);
                
                // Owners toggle the option, while others are sent to the store by the same button.
                if (alreadyBought)
                {                    
                    Expansion1Button.onClick.AddListener(ClickExpansion1);                    
                }
                else
                {
                    Expansion1Button.onClick.AddListener(GoToStore);
                }

                CustomCheckBox.SetActive(alreadyBought);
                CustomPurchaseText.gameObject.SetActive(!alreadyBought);
                CustomCheckmark.gameObject.SetActive(PlayerPrefs.GetInt("CustomSelected",0) == 1);                

                if (alreadyBought)
                {
                    CustomButton.onClick.AddListener(InitCustom);                    
                }
                else
                {
                    CustomButton.onClick.AddListener(GoToStore);
                }

            });
        }

        public void ClickExpansion1()
        {
            if(PlayerPrefs.GetInt("Expansion1Selected",0) == 1)
            {
                PlayerPrefs.SetInt("Expansion1Selected", 0);
                Expansion1Checkmark.gameObject.SetActive(false);
            }
            else
            {
                // Selecting the expansion clears the custom flag and its checkmark, so at most one
                // of the two stays selected.
                PlayerPrefs.SetInt("Expansion1Selected", 1);
                PlayerPrefs.SetInt("CustomSelected", 0);
                Expansion1Checkmark.gameObject.SetActive(true);
                CustomCheckmark.gameObject.SetActive(false);
            }
        }

        public void InitCustom()
        {
            // When custom is already selected, a click only deselects it without reopening the
            // panel.
            if (PlayerPrefs.GetInt("CustomSelected", 0) == 1)
            {
                PlayerPrefs.SetInt("CustomSelected", 0);
                CustomCheckmark.gameObject.SetActive(false);
            }
            else
            {
                // The count restarts at 0, which also resets the label to red before the panel is
                // shown.
                CustomBuildingsSelected = 0;
                zfMonoBehaviourSingleton<IAPStore>.Instance.MyOfflineIAPS().Done(result =>
                {
                    var products = result.OwnedProducts();

                    // The expansion's buildings are offered only if an owned product carries the
                    // expansion's SKU. Each button gets that flag.
                    bool expansion1Active = products.FirstOrDefault(product => product.Sku == "com.ixmetia.abv.expansion1") != null;

                    foreach (var button in SpecialBuildings)
                    {
                        button.InitforCustom(expansion1Active);
                    }
                    CustomTweener.StartTransition("Enter", null);
                });
            }
            
        }

        public void CloseCustom()
        {
            // With at least four buildings, custom becomes selected and the expansion is
            // deselected. With fewer, custom is just cleared.
            if (_customBuildingsSelected >= 4)
            {
				PlayerPrefs.SetInt("Expansion1Selected", 0);
				PlayerPrefs.SetInt("CustomSelected", 1);
				Expansion1Checkmark.gameObject.SetActive(false);
				CustomCheckmark.gameObject.SetActive(true);
            }
            else
            {
				PlayerPrefs.SetInt("CustomSelected", 0);                
				CustomCheckmark.gameObject.SetActive(false);
            }
            
            CustomTweener.StartTransition("Exit",null);
        }

        /// <summary>
        /// Opens the DLC screen through the menu screen manager singleton.
        /// </summary>
        public void GoToStore()
        {
            zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>._.DLCClicked();
        }

        public void ClickContinue()
        {
            if (localgame)
            {
                base.LocalClicked();
            }
            else
            {
                base.CustomClicked();
            }
        }

	}
}
