// Stand-in for the "Run" timing helper plug-in: runs an action after a delay or every interval on
// the engine's frame clock, until aborted.
using System;
using System.Collections;
using UnityEngine;

public class Run
{
    private static RunRunner runner;
    private Coroutine coroutine;
    private bool aborted;

    public static Run After(float delay, Action action)
    {
        var run = new Run();
        run.coroutine = Runner().StartCoroutine(run.AfterRoutine(delay, action));
        return run;
    }

    public static Run Every(float initialDelay, float delay, Action action)
    {
        var run = new Run();
        run.coroutine = Runner().StartCoroutine(run.EveryRoutine(initialDelay, delay, action));
        return run;
    }

    public void Abort()
    {
        aborted = true;
        if (runner != null && coroutine != null)
        {
            runner.StopCoroutine(coroutine);
        }
    }

    private IEnumerator AfterRoutine(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        if (!aborted)
        {
            action();
        }
    }

    private IEnumerator EveryRoutine(float initialDelay, float delay, Action action)
    {
        yield return new WaitForSeconds(initialDelay);
        while (!aborted)
        {
            action();
            yield return new WaitForSeconds(delay);
        }
    }

    private static RunRunner Runner()
    {
        if (runner == null)
        {
            var go = new GameObject("[Run]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<RunRunner>();
        }
        return runner;
    }
}

public class RunRunner : MonoBehaviour
{
}
