/*
 * Clicking clears the spawned choice buttons, then requests completing the choose-animal action
 * for PlayerId and the serialized AnimalType.
 */
using ddNet.Logic.ABV.Controllers;
using System;
using UnityEngine;
using ddNet.Logic.ABV.Model;

public class AnimalButton : MonoBehaviour
{
    [SerializeField]
    private AnimalType AnimalType;

    public Guid PlayerId;

    public void Clicked()
    {
        AnimalChoiceManager.Instance.Clear();
        MessageManager.Instance.RequestCompleteActionChooseAnimal(PlayerId, AnimalType);
    }
}
