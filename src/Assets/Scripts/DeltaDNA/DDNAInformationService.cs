using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;

public class DDNAInformationService : SwitchBladeBehaviour
{
    public const string SegmentsDecisionPoint = "userSegments";
    public const string TagsParameter = "segmentTags";

    [SwitchBladeInject]
    private DeltaDNAService deltaDNAService;

    public IPromise<DDNAUserInformationPayload> Clean()
    {
        return deltaDNAService.RequestEngagement(SegmentsDecisionPoint).ThenResolveWith(parameters => new DDNAUserInformationPayload(true, TagsOf(parameters)));
    }

    private static HashSet<string> TagsOf(Dictionary<string, object> parameters)
    {
        object value;
        if (!parameters.TryGetValue(TagsParameter, out value) || value == null)
        {
            return new HashSet<string>();
        }
        var list = value as IEnumerable<object>;
        var tags = list != null ? list.Select(o => o.ToString()) : value.ToString().Split(',');
        return new HashSet<string>(tags.Select(t => t.Trim()).Where(t => t.Length > 0));
    }
}
