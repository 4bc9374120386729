// Stand-in for the application-server runtime (VALRELIO.Runtime): the named values that the host
// carries with each request, and the current request of a thread. Only what the library uses.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALRELIO.Runtime.Common.Context
{
    /// <summary>
    /// The named values of one request.
    /// </summary>
    public class RequestContext
    {
        private readonly Dictionary<String, Object> _data = new Dictionary<String, Object>();

        public String[] GetDataNames()
        {
            return _data.Keys.ToArray();
        }

        /// <summary>
        /// Null when the request holds no value of that name.
        /// </summary>
        public Object GetValue(String name)
        {
            Object value;
            _data.TryGetValue(name, out value);
            return value;
        }

        public void SetValue(String name, Object value)
        {
            _data[name] = value;
        }
    }

    /// <summary>
    /// The request that the current thread serves; the host begins and ends it.
    /// </summary>
    public static class DataContextManager
    {
        [ThreadStatic]
        private static RequestContext _requestContext;

        /// <summary>
        /// Null outside a request.
        /// </summary>
        public static RequestContext PeekRequestContext()
        {
            return _requestContext;
        }

        public static void BeginRequest(RequestContext context)
        {
            _requestContext = context;
        }

        public static void EndRequest()
        {
            _requestContext = null;
        }
    }
}
