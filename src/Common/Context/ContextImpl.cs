using System;
using System.Collections.Generic;

namespace VALRELIO.Workflow.Common.Context
{
    /// <summary>
    /// Named values. Where a getter takes a bool, it says whether a missing key is an error.
    /// </summary>
    public class ContextImpl
    {
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

        public Dictionary<string, object> Data
        {
            get { return _data; }
        }

        public void Set(string key, object value)
        {
            _data[key] = value;
        }

        public T GetT<T>(string key, bool required)
        {
            object value;
            if (_data.TryGetValue(key, out value))
                return (T)value;
            if (required)
                throw new KeyNotFoundException(key);
            return default(T);
        }

        public T TryGetT<T>(string key)
        {
            return GetT<T>(key, false);
        }

        public string GetString(string key)
        {
            return GetString(key, null, false);
        }

        /// <summary>
        /// A missing key, when allowed, or a null value gives defaultValue.
        /// </summary>
        public string GetString(string key, string defaultValue, bool required)
        {
            object value = GetT<object>(key, required);
            return value == null ? defaultValue : value.ToString();
        }

        public void MergeData(Dictionary<string, object> data)
        {
            foreach (KeyValuePair<string, object> pair in data)
                _data[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// The values of one workflow service: the request's and the caller's.
    /// </summary>
    public class ManagedContext : ContextImpl
    {
    }

    /// <summary>
    /// The values of one action.
    /// </summary>
    public class WorkflowContext : ContextImpl
    {
    }

    /// <summary>
    /// The current thread's managed context, set by every new WorkflowService, and the context of
    /// the action that runs now (null outside an action).
    /// </summary>
    public static class WorkflowContextManager
    {
        [ThreadStatic]
        private static ManagedContext _managedContext;

        [ThreadStatic]
        private static WorkflowContext _workflowContext;

        public static ManagedContext ManagedContext
        {
            get { return _managedContext; }
            set { _managedContext = value; }
        }

        public static WorkflowContext WorkflowContext
        {
            get { return _workflowContext; }
            set { _workflowContext = value; }
        }
    }
}
