/*
 * On click, clears RessourceChoiceManager, then requests the choose-resource action with this
 * button's player id and resource type.
 */
using System;
using ddNet.Logic.ABV.Model;
using UnityEngine;

public class RessourceButton : MonoBehaviour
{
    public RessourceType RessourceType;
    public Guid PlayerId;

    public void Clicked() {
        RessourceChoiceManager.Instance.Clear();

        MessageManager.Instance.RequestCompleteActionChooseRessource(PlayerId, RessourceType);
    }
}
