using garvoVo.Logic.ABV.Model;
using garvoVo.Logic.ABV.Model.Actions;
using garvoVo.Logic.ABV.Controllers;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets._GarvoVoSharedScripts.UI.EmptyEventHandlers;
using Assets.Scripts.GameScreen;

/// <summary>
/// Holds the text that shows a fence amount.
/// </summary>
public class BorderAmountLabel : MonoBehaviour
{
    public Text AmountText;
}
