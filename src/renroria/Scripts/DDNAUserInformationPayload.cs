/*
 * Holds whether a user-information lookup resolved, plus its tag set, and checks live-data tag
 * conditions against those tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DDNAUserInformationPayload
{
    private HashSet<string> tags;
    
    public DDNAUserInformationPayload(bool didSuccessfullyResolve, HashSet<string> tags = null)
    {
        this.tags = tags;
        DidSuccessfullyResolve = didSuccessfullyResolve;
        // A null tag set becomes an empty one, so HasTag, Tags and MeetsConditions never see null.
        if (this.tags == null)
        {
            this.tags = new HashSet<string>();
        }
    }
    
    public bool DidSuccessfullyResolve { get; private set; }
    
    public bool HasTag(string tag)
    {
        return tags.Contains(tag);
    }
    
    public IEnumerable<string> Tags
    {
        get { return tags; }
    }
    
    /// <summary>
    /// True when d or its HasAllTags is null, or when every listed tag is present; tags {a, b} pass
    /// [a] but fail [a, c], and an empty list passes.
    /// </summary>
    public bool MeetsConditions(LiveDataConditional d = null)
    {
        // Has All Tags
        if (d != null && d.HasAllTags != null && !d.HasAllTags.All((o) =>
        {
            return tags.Contains(o);
        }))
        {
            return false;
        }
        
        return true;
    }
}
