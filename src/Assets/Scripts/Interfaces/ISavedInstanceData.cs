/*
 * Exports instance data as a string-keyed dictionary of values.
 */
using System.CodeDom;
using System.Collections.Generic;

public interface ISavedInstanceData
{
    Dictionary<string, object> Export();
}
