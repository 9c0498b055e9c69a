/*
 * Named parameter scope chained to a parent context, raising an event before its parameters are
 * read.
 */
using System;

namespace DALRARA.SwitchBlade.AnalyticsService
{
    public interface IAnalyticsEventContext : IAnalyticsParameterContainer
    {
        string ContextName { get; }
        IAnalyticsEventContext ParentContext { get; }

        event Action OnWillReadParameters;
    }
}
