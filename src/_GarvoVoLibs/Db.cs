/*
 * Logging helpers that also keep a rolling copy of Unity's log for bug reports. A static
 * constructor subscribes to every Unity log message and appends a timestamped entry to a ring
 * buffer created with capacity 250. TryUploadLog makes sure a valid token exists, asking the
 * player first unless connection errors are to be ignored. UploadLog then sends the buffer with
 * device and version data, plus a gzipped JSON snapshot for local or test games, and clears the
 * buffer once the upload succeeds. Log and the signal loggers write only in debug builds, while
 * warnings, errors and exceptions always go to Unity's log.
 */
using System;
using System.Diagnostics;
using BestHTTP.Decompression.Zlib;
using ddNet.BaseLogic.Helpers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.Base.ddNetApiCommands;

using Debug = UnityEngine.Debug;
using LogType = UnityEngine.LogType;
using Promises;

namespace _GarvoVoLibs
{
    public static class Db
    {
        private static LogRingBuffer<string> logqueue = new LogRingBuffer<string>(250);

        static Db()
        {
            // Because this hooks Unity's log event, output from any Debug call is captured, not
            // only calls made through Db. In release builds, where Log writes nothing, the buffer
            // still holds warnings, errors and other code's log output.
            UnityEngine.Application.logMessageReceived+= (condition, trace, type) =>
                                            {
                                                // Each entry holds the UTC time in universal full
                                                // format, the log type, the message, the stack trace
                                                // for every type except Log, and a --- separator
                                                // line.
                                                logqueue.Enqueue (DateTime.UtcNow.ToString("U")+" " + type + Environment.NewLine+condition + Environment.NewLine + ((type!=LogType.Log)?trace:string.Empty) + Environment.NewLine + "---"+Environment.NewLine);
                                            };
        }
        
        public static void Log(string s, object caller = null)
        {
            if (ParameterHolder.IsDebugBuild ()) {
                if (caller != null) {
                    s = "Object: " + caller.GetType () + ": " + s;
                }

                Debug.Log (s);
            }
        }

        public static void LogWarning(string s, object caller = null)
        {
            if (caller != null)
            {
                s = "Object: " +caller.GetType() +": "+ s;
            }
            UnityEngine.Debug.LogWarning(s);
        }

        public static void LogError(string s, object caller = null)
        {
            if (caller != null)
            {
                s = "Object: " + caller.GetType() +": "+ s;
            }
            UnityEngine.Debug.LogError(s);

        }

        /// <summary>
        /// Writes the message and exception text as an error, then logs the exception itself so
        /// Unity records it as an exception; any failure while logging is swallowed, so this call
        /// never throws back to its caller.
        /// </summary>
        public static void LogException(string s, Exception e, object caller = null)
        {
            try
            {
                if (caller != null)
                {
                    s =  "Object: " + caller.GetType ()+": "+ s;
                }
                Debug.LogError (s+Environment.NewLine+e);
                Debug.LogException(e);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Returns a promise that resolves when the upload succeeds. With an invalid token and
        /// ignoreconnectionerror true, it is rejected at once without asking. Otherwise the player
        /// is asked: declining rejects it, and accepting logs in first and then uploads, or rejects
        /// with the login error.
        /// </summary>
        public static Promise<string> TryUploadLog(Guid gameGuid, string description, string prefix, bool ignoreconnectionerror = true)
        {
            Deferred<string> def = new Deferred<string>();
            if (ddNetIdentityManager.Instance.CheckCurrentBearerTokenValid())
            {
                UploadLog(gameGuid, def, description,ignoreconnectionerror, prefix);
            }
            else
            {
                if (!ignoreconnectionerror)
                {
                    YesNoActionPanelManager.Instance.Init(
                        "Can we upload your Bugreport?",
                        () =>
                        {
                            ddNetIdentityManager.Instance.RegisterOrLogin().Done (s => {
                                UploadLog(gameGuid, def,description,ignoreconnectionerror, prefix);
                            }).Fail(s=>def.Reject(s));
                        },
                        () =>{
                            def.Reject();
                        },
                        false, false, false, false);
                }else
                {
                    def.Reject();
                }
            }
            return def.Promise();
        }

        private static void UploadLog(Guid gameGuid,Deferred<string> def, string description, bool ignoreerror, string prefix)
        {
            UploadLogApiCommand apicommand;
            apicommand=new UploadLogApiCommand
            {
                Log = logqueue.ToString (),
                DeviceType = UnityEngine.Application.platform.ToString (),
                BugReport = description,
                Version = LPManager.Instance.CurrentBundleVersion.ToString (),
                Prefix = prefix,
                    BuildTimeStamp = ParameterHolder._.BuildTime()
            };
            apicommand.GameId = gameGuid;

            // The game snapshot is attached only when current game data exists and the game is
            // local or of type Test.
            if (GameHolder._.GetCurrentGameData () != null) {
                if (GameHolder._.GetCurrentGameData ().IsLocal
                    || GameHolder._.GetCurrentGameData ().Data?.MetaGameInfos.GameType == ddNet.BaseLogic.BaseModel.GameType.Test) {
                    if (GameHolder._.GetCurrentGameData ().Data != null) {
                        //save current game
                        var gamejson = Assets._GarvoVoLibs.Net.JsonHelper.SerializePretty (GameHolder._.GetCurrentGameData ().Data);
                        var utf8Compressed = GZipStream.CompressString(gamejson);
                        apicommand.ZippedJsonLocalGame = utf8Compressed;
                    }
                }
            }

            // On success the buffer is cleared, so the next report holds only newer entries; on
            // failure it is kept and the promise is rejected with "Networkerror".
            WebServiceHelper.Instance.ApiCall<ddNet.BaseLogic.ddNetApiCommands.Replys.EmptyApiReply, UploadLogApiCommand>(apicommand, true, "POST", ignoreerror)
                .Done (() => {
                    logqueue.Clear ();
                    def.Resolve ();
                }).Fail (() => {
                    def.Reject("Networkerror");
                });
        }

        /// <summary>
        /// Prefixes the signal with a direction label and a line break; written only in debug
        /// builds.
        /// </summary>
        public static void LogSignalToServer(string signal)
        {
            if (ParameterHolder.IsDebugBuild()) {
                Log("Data sent: " + Environment.NewLine + signal);
            }
        }

        public static void LogSignalFromServer(string signal)
        {
            if (ParameterHolder.IsDebugBuild()) {
                Log("Data received: " + Environment.NewLine + signal);
            }
        }
    }
}
