/*
 * An action whose DoRun calls DoBeforeExecute, DoExecute and DoAfterExecute in that order; if a
 * step throws, the later steps are skipped. Subclasses set Return.
 */
using System;
using VALRELIO.Workflow.Common.Context;

namespace VALRELIO.Workflow.Common.Actions
{
    /// <summary>
    /// An action: before, execute and after steps over a context of its own.
    /// </summary>
    public abstract class ActionImpl
    {
        private readonly WorkflowContext _context = new WorkflowContext();

        public WorkflowContext Context
        {
            get { return _context; }
        }

        public Object Return { get; protected set; }

        protected abstract string DoGetName();

        protected virtual void DoBeforeExecute()
        {
        }

        protected abstract void DoExecute();

        protected virtual void DoAfterExecute()
        {
        }

        /// <summary>
        /// Internal, so callers outside this library run an action through
        /// ActionExecutorImpl.Execute, which makes Context current around it.
        /// </summary>
        internal void DoRun()
        {
            DoBeforeExecute();
            DoExecute();
            DoAfterExecute();
        }
    }
}
