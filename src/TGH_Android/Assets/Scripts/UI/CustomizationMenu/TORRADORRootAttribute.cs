using System;

[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field)]
public class TORRADORRootAttribute : Attribute
{
    public TORRADORRootAttribute(string poolName)
    {
        PoolName = poolName;
    }

    public string PoolName { get; private set; }
}
