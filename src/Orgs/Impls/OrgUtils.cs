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
            RequestContext requestContext = DataContextManager.PeekRequestContext();
            if (requestContext == null)
                return;
            context["userFID"] = requestContext.GetValue("userFID");
            context["userFName"] = requestContext.GetValue("userFName");
        }
    }
}
