using System;
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.AnalyticsService
{
    public class AnalyticsEventContext : AnalyticsParameterContainer, IAnalyticsEventContext
    {
        public AnalyticsEventContext(string contextName, IAnalyticsEventContext parentContext = null)
        {
            ContextName = contextName;
            ParentContext = parentContext;
        }

        public string ContextName { get; private set; }

        public IAnalyticsEventContext ParentContext { get; private set; }

        public event Action OnWillReadParameters;

        public IDictionary<string, object> ReadParameters()
        {
            var result = ReadParameters(ParentContext);
            if (OnWillReadParameters != null)
            {
                OnWillReadParameters();
            }
            return Merge(result, ParameterDictionary);
        }

        public static IDictionary<string, object> ReadParameters(IAnalyticsEventContext context)
        {
            var readable = context as AnalyticsEventContext;
            if (readable != null)
            {
                return readable.ReadParameters();
            }
            if (context == null)
            {
                return new Dictionary<string, object>();
            }
            return Merge(ReadParameters(context.ParentContext), context.ParameterDictionary);
        }

        internal static IDictionary<string, object> Merge(IDictionary<string, object> result, IDictionary<string, object> parameters)
        {
            foreach (var parameter in parameters)
            {
                result[parameter.Key] = parameter.Value;
            }
            return result;
        }
    }
}
