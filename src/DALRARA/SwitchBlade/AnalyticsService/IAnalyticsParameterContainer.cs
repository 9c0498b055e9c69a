/*
 * Holds analytics parameters in a string-keyed dictionary of boxed values, with typed setters for
 * string, int, long, float and bool values.
 */
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.AnalyticsService
{
    public interface IAnalyticsParameterContainer
    {
        IDictionary<string, object> ParameterDictionary { get; }

        void SetParam(string key, string value);

        void SetParam(string key, int value);

        void SetParam(string key, long value);

        void SetParam(string key, float value);

        void SetParam(string key, bool value);
    }
}
