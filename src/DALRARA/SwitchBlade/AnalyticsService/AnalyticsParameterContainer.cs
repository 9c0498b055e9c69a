using System.Collections.Generic;

namespace DALRARA.SwitchBlade.AnalyticsService
{
    public abstract class AnalyticsParameterContainer : IAnalyticsParameterContainer
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public IDictionary<string, object> ParameterDictionary
        {
            get { return parameters; }
        }

        public void SetParam(string key, string value)
        {
            parameters[key] = value;
        }

        public void SetParam(string key, int value)
        {
            parameters[key] = value;
        }

        public void SetParam(string key, long value)
        {
            parameters[key] = value;
        }

        public void SetParam(string key, float value)
        {
            parameters[key] = value;
        }

        public void SetParam(string key, bool value)
        {
            parameters[key] = value;
        }
    }
}
