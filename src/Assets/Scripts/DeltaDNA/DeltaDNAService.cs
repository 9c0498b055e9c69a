using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using DeltaDNA;

public class DeltaDNAService
{
    public DeltaDNAService(IDeltaDNAConfigMapper mapper, [SwitchBladeInjectOptional] DeltaDNAServiceConfig config = null)
    {
        if (config != null && config.ResetUserId)
        {
            DDNA.Instance.ClearPersistentData();
        }
        DDNA.Instance.StartSDK(mapper.EnvironmentKey, mapper.CollectURL, mapper.EngageURL);
        Snitch.Log("DeltaDNA started for user " + UserID);
    }

    public string UserID
    {
        get { return DDNA.Instance.UserID; }
    }

    public void RecordEvent(string eventName, IDictionary<string, object> parameters)
    {
        var gameEvent = new GameEvent(eventName);
        foreach (var parameter in parameters)
        {
            gameEvent.AddParam(parameter.Key, parameter.Value);
        }
        DDNA.Instance.RecordEvent(gameEvent);
    }

    public IPromise<Dictionary<string, object>> RequestEngagement(string decisionPoint)
    {
        var deferred = new Deferred<Dictionary<string, object>>();
        DDNA.Instance.RequestEngagement(new Engagement(decisionPoint), engagement =>
        {
            object parameters;
            if (engagement.JSON != null && engagement.JSON.TryGetValue("parameters", out parameters))
            {
                deferred.Resolve(parameters as Dictionary<string, object> ?? new Dictionary<string, object>());
            }
            else
            {
                deferred.Reject(new Exception("Engagement '" + decisionPoint + "' answered without parameters"));
            }
        }, error => deferred.Reject(error));
        return deferred;
    }
}
