using System.Collections.Generic;
using VALRELIO.Runtime.Common.Context;

namespace VALRELIO.Workflow.Orgs.Impls
{
    public static class OrgUtils
    {
        /// <summary>
        /// Puts the current request's userFID and userFName into context; outside a request,
        /// nothing.
        /// </summary>
        public static void GetUserContext(Dictionary<string, object> context)
        {
            RequestContext rcontext = DataContextManager.PeekRequestContext();
            if (rcontext == null)
                return;
            context["userFID"] = rcontext.GetValue("userFID");
            context["userFName"] = rcontext.GetValue("userFName");
        }
    }
}
