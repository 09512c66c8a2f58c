/*
 * Animates resource tokens across the UI. Each call takes an instance from the TrashMan pool,
 * reparents it under the movement layer, labels it with the amount and tweens it with Go. Once the
 * last tween ends, it returns the token to the pool and then calls followup. A zero amount skips
 * the animation and calls followup at once, and an amount of -1 leaves the label untouched in
 * every method except MoveDirectlyToTarget. The Bank transform is the fixed source or target of
 * the bank moves, and all timing comes from ParameterHolder's GUIMovementDuration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResourceMover : zfMonoBehaviourSingleton<ResourceMover>
{
    public zfTransformTweener Bank;
    /// <summary>
    /// The scale tokens grow to while on show. StartScale is the size at which they spawn and
    /// arrive.
    /// </summary>
    public Single ScaleFactor = 1f;
    public Single StartScale = .5f;

    /// <summary>
    /// Spacing between the tokens lined up by the index-based moves.
    /// </summary>
    public float objectwidth=50;

    /// <summary>
    /// Runs in three stages. The token grows over half a duration, then flies to target while
    /// shrinking back to StartScale over a full duration. Last comes a half-duration tween to the
    /// scale it already has, which acts as a pause before despawn and followup. The label is
    /// written even when amount is -1.
    /// </summary>
    public void MoveDirectlyToTarget(GameObject moveObject, Int32 amount, Transform from, Transform target, Action followup)
    {
        if (amount == 0)
        {
            // followup must not be null; it is invoked directly here and again at the end of the
            // animation.
            followup.Invoke();
            return;
        }

            GameObject objinstance = TrashMan.spawn(moveObject);
        Text text = objinstance.GetComponentInChildren<Text>();

        // The position is set after reparenting, so the token starts exactly at from in world
        // space.
        objinstance.transform.SetParent(MovementLayerManager.@_.transform);
        objinstance.transform.position = from.position;
        objinstance.transform.localScale = new Vector3(StartScale, StartScale, StartScale);
        text.text = amount.ToString();
        Go.to(objinstance.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration/2f, new GoTweenConfig().scale(ScaleFactor).onComplete(gT =>
        {
            Go.to(objinstance.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig().position(target.position)
            .scale(new Vector3(StartScale, StartScale, StartScale)).onComplete(tween =>
            {
                Go.to(objinstance.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration / 2f, new GoTweenConfig().scale(StartScale).onComplete(t3 =>
                {
                    TrashMan.despawn(objinstance);
                    followup.Invoke();
                }));
            }));
        }));
    }

    /// <summary>
    /// Gathers the tokens in a row, holds them there, then sends them to target, taking three
    /// GUIMovementDuration in all.
    /// </summary>
    public void MoveToTarget(GameObject moveObject, Int32 amount, Transform from, Transform target,int currentressourceindex, int totalressourceamount, Action followup)
    {
        if (amount == 0)
        {
            followup.Invoke();
            return;
        }

            GameObject objinstance = TrashMan.spawn(moveObject);

        objinstance.transform.SetParent(MovementLayerManager.@_.transform);
        objinstance.transform.position = from.position;
        objinstance.transform.localScale = new Vector3(StartScale, StartScale, StartScale);
        if (amount != -1)
        {
            Text text = objinstance.GetComponentInChildren<Text>();
            text.text = amount.ToString();
        }
        // Centres the row on the layer's origin. With totalressourceamount 3 and objectwidth 50,
        // the first offset is -(2)*25 = -50, so indexes 0, 1 and 2 land at -50, 0 and 50.
        float offsetpos = -(totalressourceamount-1)*(objectwidth/2f)+currentressourceindex*objectwidth;

        // localPosition is relative to the movement layer set as parent above, while the final leg
        // uses world positions.
        Go.to(objinstance.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig().localPosition(new Vector3(offsetpos,0,0)).scale(new Vector3(ScaleFactor, ScaleFactor, ScaleFactor)).onComplete(t =>
        {
            // Holds the tokens in their row for one more duration before they fly on.
            Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, () =>
            {
                Go.to(objinstance.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig().position(target.position).scale(new Vector3(StartScale, StartScale, StartScale)).onComplete(tween =>
                {
                    TrashMan.despawn(objinstance);
                    followup.Invoke();
                }));
            });
           
        }));
    }

    /// <summary>
    /// Uses the same three stages as MoveToTarget, but the tokens start at the Bank's position.
    /// </summary>
    public void MoveFromBank(GameObject moveObject, Int32 amount, Transform target, int currentressourceindex, int totalressourceamount, Action followup)
    {
        if (amount == 0)
        {
            followup.Invoke();
            return;
        }

        GameObject objinstance = TrashMan.spawn(moveObject);

        objinstance.transform.SetParent(MovementLayerManager.@_.transform);
        objinstance.transform.position = Bank.transform.position;
        objinstance.transform.localScale = new Vector3(StartScale, StartScale, StartScale);
        if (amount != -1)
        {
            Text text = objinstance.GetComponentInChildren<Text>();
            text.text = amount.ToString();
        }
        float offsetpos = -(totalressourceamount - 1) * (objectwidth / 2f) + currentressourceindex * objectwidth;

        Go.to(objinstance.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig().localPosition(new Vector3(offsetpos, 0, 0)).scale(new Vector3(ScaleFactor, ScaleFactor, ScaleFactor)).onComplete(t =>
        {
            Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, () =>
            {
                Go.to(objinstance.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig().position(target.position).scale(new Vector3(StartScale, StartScale, StartScale)).onComplete(tween =>
                {
                    TrashMan.despawn(objinstance);
                    followup.Invoke();
                }));
            });

        }));
    }

    /// <summary>
    /// Uses the same three stages as MoveToTarget, but the tokens end at the Bank's position, which
    /// is read when the last leg starts.
    /// </summary>
    public void MoveToBank(GameObject moveObject, Int32 amount, Transform from, int currentressourceindex, int totalressourceamount, Action followup)
    {
        if (amount == 0)
        {
            followup.Invoke();
            return;
        }

        GameObject objinstance = TrashMan.spawn(moveObject);

        objinstance.transform.SetParent(MovementLayerManager.@_.transform);
        objinstance.transform.position = from.position;
        objinstance.transform.localScale = new Vector3(StartScale, StartScale, StartScale);
        if (amount != -1)
        {
            Text text = objinstance.GetComponentInChildren<Text>();
            text.text = amount.ToString();
        }
        float offsetpos = -(totalressourceamount - 1) * (objectwidth / 2f) + currentressourceindex * objectwidth;

        Go.to(objinstance.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig().localPosition(new Vector3(offsetpos, 0, 0)).scale(new Vector3(ScaleFactor, ScaleFactor, ScaleFactor)).onComplete(t =>
        {
            Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, () =>
            {
                Go.to(objinstance.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig().position(Bank.transform.position).scale(new Vector3(StartScale, StartScale, StartScale)).onComplete(tween =>
                {
                    TrashMan.despawn(objinstance);
                    followup.Invoke();
                }));
            });

        }));
    }
}
