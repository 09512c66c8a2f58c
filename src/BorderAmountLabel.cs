/*
 * Holds a reference to a Text showing an amount; it has no behaviour of its own.
 */
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using ddNet.Logic.ABV.Controllers;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets._DDNetSharedScripts.UI.EmptyEventHandlers;
using Assets.Scripts.GameScreen;

public class BorderAmountLabel : MonoBehaviour
{
    public Text AmountText;
}
