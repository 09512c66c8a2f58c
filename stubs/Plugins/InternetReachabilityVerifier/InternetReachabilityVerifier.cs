// Stand-in for the InternetReachabilityVerifier plug-in: a scene component that reports the net
// as verified only when a request to its check address (the start sets it to the server address
// setting) gets a successful answer; until then, and without an address, it is not verified.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status
    {
        Offline,
        PendingVerification,
        Error,
        NetVerified
    }

    private static InternetReachabilityVerifier instance;

    /// <summary>The address whose answer proves the net (the server address setting).</summary>
    public string customMethodURL;

    /// <summary>Seconds a check may take before it counts as failed.</summary>
    public float timeout = 5f;

    private Status result = Status.Offline;
    private volatile bool checkDone;

    public static InternetReachabilityVerifier Instance
    {
        get { return instance; }
    }

    public Status status { get; private set; }

    private void Awake()
    {
        instance = this;
        status = Status.Offline;
    }

    private void Start()
    {
        if (string.IsNullOrEmpty(customMethodURL))
        {
            return;
        }
        status = Status.PendingVerification;
        string url = customMethodURL;
        float seconds = timeout;
        Task.Run(async () =>
        {
            Status answer;
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(seconds) })
                using (var response = await client.GetAsync(url))
                {
                    answer = response.IsSuccessStatusCode ? Status.NetVerified : Status.Error;
                }
            }
            catch (Exception)
            {
                answer = Status.Offline;
            }
            result = answer;
            checkDone = true;
        });
    }

    /// <summary>The check's answer is taken in on the frame loop.</summary>
    private void Update()
    {
        if (checkDone)
        {
            checkDone = false;
            status = result;
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
