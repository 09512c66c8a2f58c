/*
 * Keeps a set of horse, pig, sheep and cow figures, spawned through TrashMan under this object, in
 * step with per-type counts, and moves them around a bounded rectangle. UpdateAnimalCounts
 * compares each requested count with its list and calls the matching Add or Remove method for the
 * difference, while ClearAll empties all four lists. Each figure's state lives in an
 * AnimalAnimationData record that Update passes to DoUpdate every frame. There a countdown chooses
 * between walking, waiting and turning. ChooseNewDir is where a Direction becomes a rotation, and
 * walking figures follow the forward vector that rotation gives.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameScreen.PlayerArea;
using ddNet.Logic.ABV.Model;
using UnityEngine;

namespace Assets.Scripts.GameScreen.PlayerArea
{
    /// <summary>
    /// Per-figure state owned by AnimalAnimator, with one record for each spawned figure, held in
    /// one of its four lists.
    /// </summary>
    [Serializable]
    public class AnimalAnimationData
    {
        /// <summary>
        /// Animal buildgoobject
        /// </summary>
        public GameObject GameObject;

        /// <summary>
        /// current moving Speed
        /// </summary>
        public float Speed;

        /// <summary>
        /// Current Movement Direction
        /// </summary>
        public float Direction;

        /// <summary>
        /// Time this animal ha to make a decision (walk,wait or turn around)
        /// </summary>
        public float TimeToDecision;

        /// <summary>
        /// Is this animal currently waiting or waliking
        /// </summary>
        public bool Waiting;
    }
}
/// <summary>
/// The four Placed lists are this component's record of what it has spawned, so figures must be
/// added and removed through its own methods for counts and despawning to stay correct.
/// </summary>
public class AnimalAnimator : MonoBehaviour
{
    /// <summary>
    /// Prefabs spawned through TrashMan; each new figure also copies its prefab's local scale and
    /// rotation.
    /// </summary>
    [SerializeField] private GameObject HorsePrefab;
    [SerializeField] private GameObject PigPrefab;
    [SerializeField] private GameObject SheepPrefab;
    [SerializeField] private GameObject CowPrefab;

    /// <summary>
    /// Seconds between decisions, passed as ints to Random.Range(int, int), so the maximum is
    /// exclusive: 2 and 5 yield 2, 3 or 4.
    /// </summary>
    [SerializeField] private int minDecisionTime;
    [SerializeField] private int maxDecisionTime;

    /// <summary>
    /// Degrees added to Direction each time a new direction is chosen, with the same exclusive
    /// upper bound.
    /// </summary>
    [SerializeField] private int minRotationVariant;
    [SerializeField] private int maxRotationVariant;

    /// <summary>
    /// Movement units per second along forward, drawn once per figure when it is spawned.
    /// </summary>
    [SerializeField] private int minSpeed;
    [SerializeField] private int maxSpeed;

    [SerializeField] private int minWaitTime;
    [SerializeField] private int maxWaitTime;

    /// <summary>
    /// Compared against Random.Range(0, 100), which returns 0 to 99; DoUpdate shows how this splits
    /// waiting from turning.
    /// </summary>
    [SerializeField] private int waitChance;

    /// <summary>
    /// Fractions of the half width or half height that bound movement on each side of the centre,
    /// checked in DoUpdate.
    /// </summary>
    [SerializeField] private float bottomMovementPercentage0to1;
    [SerializeField] private float topMovementPercentage0to1;
    [SerializeField] private float leftMovementPercentage0to1;
    [SerializeField] private float rightMovementPercentage0to1;
    /// <summary>
    /// When both are near zero, DoUpdate fills them from the parent RectTransform on the first
    /// walking step.
    /// </summary>
    [SerializeField] private float width;
    [SerializeField] private float height;
    /// <summary>
    /// Sibling index given to each spawned figure, setting its place in this object's child order.
    /// </summary>
    [SerializeField] private int childindex;

    /// <summary>
    /// The newest figure is last in each list, and the Remove methods take from the end.
    /// </summary>
    private List<AnimalAnimationData> PlacedHorses = new List<AnimalAnimationData>();
    private List<AnimalAnimationData> PlacedPigs = new List<AnimalAnimationData>();
    private List<AnimalAnimationData> PlacedSheeps = new List<AnimalAnimationData>();
    private List<AnimalAnimationData> PlacedCows = new List<AnimalAnimationData>();

    /// <summary>
    /// Each placed figure is advanced once per frame, one type after another.
    /// </summary>
    private void Update()
    {
        foreach (var horse in PlacedHorses)
        {
            DoUpdate(horse);
        }

        foreach (var pig in PlacedPigs)
        {
            DoUpdate(pig);
        }

        foreach (var sheep in PlacedSheeps)
        {
            DoUpdate(sheep);
        }

        foreach (var cow in PlacedCows)
        {
            DoUpdate(cow);
        }
    }

    /// <summary>
    /// Passing each full count empties every list and sends all figures back to TrashMan.
    /// </summary>
    public void ClearAll()
    {
        RemoveCows(PlacedCows.Count);
        RemoveHorses(PlacedHorses.Count);
        RemovePigs(PlacedPigs.Count);
        RemoveSheeps(PlacedSheeps.Count);
    }

    /// <summary>
    /// A type missing from the dictionary counts as zero, so all its figures are removed; equal
    /// counts leave the list untouched. Example: 3 pigs placed and Pig = 1 gives RemovePigs(2).
    /// </summary>
    public void UpdateAnimalCounts(Dictionary<AnimalType, int> animalAmounts)
    {
        //HORSE
        int newcount = 0;

        if (animalAmounts.ContainsKey(AnimalType.Horse))
        {
            newcount = animalAmounts[AnimalType.Horse];
        }

        if (PlacedHorses.Count > newcount)
        {
            RemoveHorses(PlacedHorses.Count - newcount);
        }
        else if (newcount > PlacedHorses.Count)
        {
            AddHorses(newcount - PlacedHorses.Count);
        }

        // newcount still holds the horse value here, so the else branches reset it to zero for
        // each later type.
        if (animalAmounts.ContainsKey(AnimalType.Pig))
        {
            newcount = animalAmounts[AnimalType.Pig];
        }
        else
        {
            newcount = 0;
        }

        if (PlacedPigs.Count > newcount)
        {
            RemovePigs(PlacedPigs.Count - newcount);
        }
        else if (newcount > PlacedPigs.Count)
        {
            AddPigs(newcount - PlacedPigs.Count);
        }

        if (animalAmounts.ContainsKey(AnimalType.Sheep))
        {
            newcount = animalAmounts[AnimalType.Sheep];
        }
        else
        {
            newcount = 0;
        }

        if (PlacedSheeps.Count > newcount)
        {
            RemoveSheeps(PlacedSheeps.Count - newcount);
        }
        else if (newcount > PlacedSheeps.Count)
        {
            AddSheeps(newcount - PlacedSheeps.Count);
        }

        if (animalAmounts.ContainsKey(AnimalType.Cow))
        {
            newcount = animalAmounts[AnimalType.Cow];
        }
        else
        {
            newcount = 0;
        }

        if (PlacedCows.Count > newcount)
        {
            RemoveCows(PlacedCows.Count - newcount);
        }
        else if (newcount > PlacedCows.Count)
        {
            AddCows(newcount - PlacedCows.Count);
        }
    }

    /// <summary>
    /// amount must not exceed the list count, since each pass indexes the last element; callers
    /// pass either a difference or the full count.
    /// </summary>
    private void RemoveCows(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            AnimalAnimationData animalAnimationData = PlacedCows[PlacedCows.Count - 1];
            TrashMan.despawn(animalAnimationData.GameObject);
            PlacedCows.Remove(animalAnimationData);
        }
    }

    private void RemoveSheeps(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            AnimalAnimationData animalAnimationData = PlacedSheeps[PlacedSheeps.Count - 1];
            TrashMan.despawn(animalAnimationData.GameObject);
            PlacedSheeps.Remove(animalAnimationData);
        }
    }

    private void RemovePigs(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            AnimalAnimationData animalAnimationData = PlacedPigs[PlacedPigs.Count - 1];
            TrashMan.despawn(animalAnimationData.GameObject);
            PlacedPigs.Remove(animalAnimationData);
        }
    }

    private void RemoveHorses(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            AnimalAnimationData animalAnimationData = PlacedHorses[PlacedHorses.Count - 1];
            TrashMan.despawn(animalAnimationData.GameObject);
            PlacedHorses.Remove(animalAnimationData);
        }
    }

    private void AddCows(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            AnimalAnimationData d = new AnimalAnimationData();

            d.Direction = UnityEngine.Random.Range(0, 360);
            d.Speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
            d.TimeToDecision = UnityEngine.Random.Range(minDecisionTime, maxDecisionTime);
            // Starting in the waiting state keeps the figure still at the centre until its first
            // decision time runs out.
            d.Waiting = true;
            d.GameObject = TrashMan.spawn(CowPrefab);


            // Position, scale and rotation are set after parenting, so the figure sits at this
            // object's centre with the prefab's scale and rotation wherever it was spawned.
            d.GameObject.transform.SetParent(transform);
            d.GameObject.transform.SetSiblingIndex(childindex);
            d.GameObject.transform.localPosition = new Vector3();
            d.GameObject.transform.localScale = CowPrefab.transform.localScale;
            d.GameObject.transform.rotation = CowPrefab.transform.rotation;
            // Also applies an initial rotation, since Direction is only turned into a rotation
            // inside ChooseNewDir; it comes after the reset, so the figure faces its Direction.
            ChooseNewDir(d);
            PlacedCows.Add(d);
        }
    }

    private void AddSheeps(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            AnimalAnimationData d = new AnimalAnimationData();

            d.Direction = UnityEngine.Random.Range(0, 360);
            d.Speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
            d.TimeToDecision = UnityEngine.Random.Range(minDecisionTime, maxDecisionTime);
            d.Waiting = true;
            d.GameObject = TrashMan.spawn(SheepPrefab);


            d.GameObject.transform.SetParent(transform);
            d.GameObject.transform.SetSiblingIndex(childindex);
            d.GameObject.transform.localPosition = new Vector3();
            d.GameObject.transform.localScale = SheepPrefab.transform.localScale;
            d.GameObject.transform.rotation = SheepPrefab.transform.rotation;
            ChooseNewDir(d);
            PlacedSheeps.Add(d);
        }
    }

    private void AddPigs(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            AnimalAnimationData d = new AnimalAnimationData();

            d.Direction = UnityEngine.Random.Range(0, 360);
            d.Speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
            d.TimeToDecision = UnityEngine.Random.Range(minDecisionTime, maxDecisionTime);
            d.Waiting = true;
            d.GameObject = TrashMan.spawn(PigPrefab);


            d.GameObject.transform.SetParent(transform);
            d.GameObject.transform.SetSiblingIndex(childindex);
            d.GameObject.transform.localPosition = new Vector3();
            d.GameObject.transform.localScale = PigPrefab.transform.localScale;
            d.GameObject.transform.rotation = PigPrefab.transform.rotation;
            ChooseNewDir(d);
            PlacedPigs.Add(d);
        }
    }

    private void AddHorses(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            AnimalAnimationData d = new AnimalAnimationData();

            d.Direction = UnityEngine.Random.Range(0, 360);
            d.Speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
            d.TimeToDecision = UnityEngine.Random.Range(minDecisionTime, maxDecisionTime);
            d.Waiting = true;
            d.GameObject = TrashMan.spawn(HorsePrefab);


            d.GameObject.transform.SetParent(transform);
            d.GameObject.transform.SetSiblingIndex(childindex);
            d.GameObject.transform.localPosition = new Vector3();
            d.GameObject.transform.localScale = HorsePrefab.transform.localScale;
            d.GameObject.transform.rotation = HorsePrefab.transform.rotation;
            ChooseNewDir(d);
            PlacedHorses.Add(d);
        }
    }

    /// <summary>
    /// Counts TimeToDecision down by frame time. When it expires, a walking figure either stops or
    /// turns, a waiting figure starts walking in a fresh direction, and the timer is redrawn. A
    /// walking figure then steps along its forward vector unless that step would leave the bounds.
    /// </summary>
    private void DoUpdate(AnimalAnimationData animalAnimationData)
    {
        //decision stuff
        animalAnimationData.TimeToDecision -= Time.deltaTime;

        if (animalAnimationData.TimeToDecision <= 0)
        {
            if (animalAnimationData.Waiting == false)
            {
                int rand = UnityEngine.Random.Range(0, 100);

                // With waitChance 30, values 31 to 99 (69 of 100) make a walking figure wait, and
                // 0 to 30 make it turn while it keeps walking.
                if (rand > waitChance)
                {
                    animalAnimationData.Waiting = true;
                }
                else
                {
                    ChooseNewDir(animalAnimationData);
                }
            }
            else
            {
                animalAnimationData.Waiting = false;
                ChooseNewDir(animalAnimationData);
            }
            // Waiting and walking periods both draw from the same decision-time range.
            animalAnimationData.TimeToDecision = UnityEngine.Random.Range(minDecisionTime, maxDecisionTime);

        }


        if (animalAnimationData.Waiting == false)
        {
            Vector3 oldposition = animalAnimationData.GameObject.transform.localPosition;
            // Step length is Speed times frame time, so speed does not depend on frame rate; the
            // heading comes from the rotation set in ChooseNewDir.
            Vector3 newPosition = oldposition + animalAnimationData.GameObject.transform.forward *
                animalAnimationData.Speed * Time.deltaTime;

            // Sizes the area from the parent's width on first use and uses that value for both
            // sides, so the area is square.
            if (Math.Abs(height) < 0.01 && Math.Abs(width) < 0.01)
            {
                RectTransform parentRect = (transform.parent).GetComponent<RectTransform>();
                height = width = parentRect.sizeDelta.x;
            }

            // Bounds example: width 400 and rightMovementPercentage0to1 0.8 let x reach at most
            // 400 / 2 * 0.8 = 160 on the right.
            if (newPosition.x > width / 2 * rightMovementPercentage0to1 ||
                newPosition.x < width / 2 * -leftMovementPercentage0to1 ||
                newPosition.y > height / 2 * topMovementPercentage0to1 ||
                newPosition.y < height / 2 * -bottomMovementPercentage0to1)
            {
                //turn around
                animalAnimationData.Direction += 180;
                // Adding 180 reverses forward before ChooseNewDir adds its random variant; the
                // position is left unchanged this frame, and the next frame tries a step along the
                // new heading.
                ChooseNewDir(animalAnimationData);
            }
            else
            {
                animalAnimationData.GameObject.transform.localPosition = newPosition;
            }
        }
    }

    /// <summary>
    /// Direction is applied as the X Euler angle with a fixed Y of -90, which makes forward (-cos
    /// d, -sin d, 0). It stays in the XY plane that the bounds test checks, and adding 180 flips
    /// it. Direction is never wrapped, so it can grow past 360 without changing the result.
    /// </summary>
    private void ChooseNewDir(AnimalAnimationData animalAnimationData)
    {
        animalAnimationData.Direction += UnityEngine.Random.Range(minRotationVariant, maxRotationVariant);

        animalAnimationData.GameObject.transform.rotation = Quaternion.Euler(animalAnimationData.Direction, -90, 0);
    }
}
