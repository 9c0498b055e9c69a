// Stand-in for the DeltaDNA SDK: keeps the user id, records the events and engagements asked of it, sends nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
    public class GameEvent
    {
        public GameEvent(string name)
        {
            Name = name;
            Parameters = new Dictionary<string, object>();
        }

        public string Name { get; private set; }

        public Dictionary<string, object> Parameters { get; private set; }

        public GameEvent AddParam(string key, object value)
        {
            Parameters[key] = value;
            return this;
        }
    }

    public class Product
    {
    }

    public class Engagement
    {
        public Engagement(string decisionPoint)
        {
            DecisionPoint = decisionPoint;
            Parameters = new Dictionary<string, object>();
        }

        public string DecisionPoint { get; private set; }

        public Dictionary<string, object> Parameters { get; private set; }

        public Dictionary<string, object> JSON { get; internal set; }
    }

    public class DDNA : MonoBehaviour
    {
        private const string UserIdKey = "DDSDK_USER_ID";
        private static DDNA instance;
        private readonly Dictionary<string, Dictionary<string, object>> engageResponses = new Dictionary<string, Dictionary<string, object>>();

        public static DDNA Instance
        {
            get
            {
                if (instance == null)
                {
                    var host = new GameObject("DeltaDNA");
                    DontDestroyOnLoad(host);
                    instance = host.AddComponent<DDNA>();
                }
                return instance;
            }
        }

        public readonly List<GameEvent> RecordedEvents = new List<GameEvent>();
        public readonly List<Engagement> RequestedEngagements = new List<Engagement>();

        public bool HasStarted { get; private set; }
        public string EnvironmentKey { get; private set; }

        public string UserID
        {
            get { return PlayerPrefs.GetString(UserIdKey, null); }
        }

        public void StartSDK(string envKey, string collectURL, string engageURL)
        {
            EnvironmentKey = envKey;
            if (string.IsNullOrEmpty(UserID))
            {
                PlayerPrefs.SetString(UserIdKey, Guid.NewGuid().ToString());
            }
            HasStarted = true;
        }

        public void ClearPersistentData()
        {
            PlayerPrefs.DeleteKey(UserIdKey);
            HasStarted = false;
        }

        public void RecordEvent(GameEvent gameEvent)
        {
            if (!HasStarted)
            {
                throw new InvalidOperationException("DeltaDNA has not been started");
            }
            RecordedEvents.Add(gameEvent);
        }

        public void SetEngageResponse(string decisionPoint, Dictionary<string, object> response)
        {
            engageResponses[decisionPoint] = response;
        }

        public void RequestEngagement(Engagement engagement, Action<Engagement> onCompleted, Action<Exception> onError)
        {
            if (!HasStarted)
            {
                onError(new InvalidOperationException("DeltaDNA has not been started"));
                return;
            }
            RequestedEngagements.Add(engagement);
            Dictionary<string, object> response;
            if (!engageResponses.TryGetValue(engagement.DecisionPoint, out response))
            {
                response = new Dictionary<string, object>();
            }
            engagement.JSON = new Dictionary<string, object> { { "parameters", response } };
            onCompleted(engagement);
        }
    }
}
