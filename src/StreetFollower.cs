/*
 * Moves an object along a street in a zigzag, stepping sideways at Speed and up or down by a
 * proportional amount, and returns it to TrashMan once its world x passes EndPos in its direction
 * of travel.
 */
using UnityEngine;

public class StreetFollower : MonoBehaviour
{

    [SerializeField]
    private float Speed;
    [SerializeField]
    private float Cyclelength;
    [SerializeField]
    private float Cycleheight;

    [SerializeField]
    private bool GoingUp;

    private float leftInCycle;

    public bool Forward;

    public float EndPos;

    public void Start()
    {
        leftInCycle = Cyclelength;
    }

    public void Update()
    {
        if (Forward)
        {
            if (transform.position.x > EndPos)
            {
                TrashMan.despawn(gameObject);
                return;
            }
        }
        if (!Forward)
        {
            if (transform.position.x < EndPos)
            {
                TrashMan.despawn(gameObject);
                return;
            }
        }

        float dx = Speed * Time.deltaTime;
        // Example: dx 1, Cyclelength 4 and Cycleheight 2 give dy 0.5, so one full cycle moves
        // Cycleheight vertically.
        float dy = (dx / Cyclelength) * Cycleheight;
        if (!GoingUp)
            dy *= -1;

        // Counted before dx takes its sign, so the cycle counts down the same way in both
        // directions.
        leftInCycle -= dx;

        if (!Forward)
            dx *= -1;

        transform.localPosition = new Vector3(transform.localPosition.x + dx, transform.localPosition.y + dy, transform.localPosition.z);

        if (leftInCycle <= 0)
        {
            leftInCycle = Cyclelength;
            GoingUp = !GoingUp;
        }
    }
}
