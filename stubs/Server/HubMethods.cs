// Stand-in for the game's server: finds the method a hub call names among the hubs' handlers
// (public methods whose first parameter is the Caller; the others are read from the call's
// arguments), runs it under the state's lock and writes its answer. A game hub call ends with
// the request id the client made for it: a call sent again with the same id gets the answer it
// got the first time and is not applied twice.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets._GarvoVoLibs.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>Who makes a call: the signed-in account and its connection.</summary>
    public class Caller
    {
        public Account Account;
        public string ConnectionId;
    }

    public class HubMethods
    {
        private readonly ServerState state;
        private readonly Dictionary<string, object> hubs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public HubMethods(ServerState state, Feed feed)
        {
            this.state = state;
            hubs["garvoVoMessageFeedHub"] = new MessageFeedHub(state, feed);
            hubs["garvoVoSocialHub"] = new SocialHub(state);
            hubs["garvoVoAchievementsHub"] = new AchievementsHub();
            hubs["garvoVoMatchMakingHub"] = new MatchMakingHub(state);
            hubs["garvoVoIAPHub"] = new object();
            hubs["garvoVoGameABVHub"] = new GameHub(state, feed, "abv");
        }

        public string Invoke(Guid accountId, string connectionId, string json)
        {
            string index = null;
            try
            {
                var call = JObject.Parse(json);
                index = (string)call["I"];
                var hubName = (string)call["H"];
                var methodName = (string)call["M"];
                var args = call["A"] as JArray ?? new JArray();
                object hub;
                if (hubName == null || !hubs.TryGetValue(hubName, out hub))
                {
                    return Error(index, "unknown hub " + hubName);
                }
                var method = hub.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => string.Equals(m.Name, methodName, StringComparison.OrdinalIgnoreCase));
                if (method == null)
                {
                    return Error(index, "unknown method " + hubName + "." + methodName);
                }
                var parameters = method.GetParameters();
                if (args.Count != parameters.Length - 1)
                {
                    return Error(index, hubName + "." + methodName + " takes " + (parameters.Length - 1) + " arguments");
                }
                var values = new object[parameters.Length];
                for (var i = 1; i < parameters.Length; i++)
                {
                    values[i] = JsonHelper.Deserialize(args[i - 1], parameters[i].ParameterType);
                }
                lock (state.Lock)
                {
                    Account account;
                    if (!state.Accounts.TryGetValue(accountId, out account))
                    {
                        return Error(index, "unknown account");
                    }
                    values[0] = new Caller { Account = account, ConnectionId = connectionId };
                    var requestId = parameters[parameters.Length - 1].Name == "requestId" ? (Guid)values[values.Length - 1] : Guid.Empty;
                    string answer;
                    if (requestId != Guid.Empty && account.Answered.TryGetValue(requestId, out answer))
                    {
                        return Result(index, answer);
                    }
                    try
                    {
                        answer = JsonHelper.Serialize(method.Invoke(hub, values));
                    }
                    catch (TargetInvocationException e)
                    {
                        return Error(index, e.InnerException.Message);
                    }
                    if (requestId != Guid.Empty)
                    {
                        account.Answered[requestId] = answer;
                    }
                    return Result(index, answer);
                }
            }
            catch (Exception e)
            {
                return Error(index, e.Message);
            }
        }

        private static string Result(string index, string answerJson)
        {
            return "{\"I\":" + JsonConvert.ToString(index) + ",\"R\":" + answerJson + "}";
        }

        private static string Error(string index, string error)
        {
            return "{\"I\":" + JsonConvert.ToString(index) + ",\"E\":" + JsonConvert.ToString(error) + "}";
        }
    }
}
