/*
 * Base for Firebase request packets: it holds the failure, success and timeout callbacks and
 * routes a finished task to one of them. A subclass's Execute starts the request, and its
 * continuation passes the task to ExecuteResultCallback. FirebaseManager calls ExecuteTimeOut when
 * a packet runs too long and DisposeObject when it is done.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Bratara
{
	public abstract class FBBasedPacket
	{
		private Action           m_FailurAction;
		private Action           m_SuccessAction;
		/// <summary>
		/// Set only by the result constructor, and invoked only by the result overload of
		/// ExecuteResultCallback; m_SuccessAction works the same way for the plain constructor.
		/// </summary>
		private Action<string>   m_SuccessResultAction;
		private Action           m_TimeOutCallback;
        

		public FBBasedPacket(Action _failurCallback, Action _successCallback)
		{
			m_FailurAction  = _failurCallback;
			m_SuccessAction = _successCallback;
		}
		public FBBasedPacket(Action _errorCallback, Action<string> _successResultCallback)
        {
            m_FailurAction        = _errorCallback;
            m_SuccessResultAction = _successResultCallback;
        }

		#region Packet Life cycle
		public virtual void DisposeObject()
		{
			m_FailurAction          = null;
			m_SuccessAction         = null;
			m_SuccessResultAction   = null;
			m_TimeOutCallback       = null;
		}
		public abstract void Execute(Action _callback);

		/// <summary>
		/// For packets that return no data: a completed task goes to the success action and any
		/// other task goes to the failure action, and a missing action is skipped.
		/// </summary>
		public void ExecuteResultCallback(Task _task)
		{
			bool bSuccess = (IsError(_task) == false);

			if (bSuccess == true && m_SuccessAction != null)
				m_SuccessAction();
			else if (bSuccess == false && m_FailurAction != null)
				m_FailurAction();
		}

		/// <summary>
		/// For packets that return text. Subclasses pass a null snapshot when IsError is true, so
		/// the success action only ever receives text from a task that completed.
		/// </summary>
		public void ExecuteResultCallback(Task _task, string _snapshot)
        {
            bool bSuccess = (IsError(_task) == false);

            if (bSuccess == true && m_SuccessResultAction != null)
                m_SuccessResultAction(_snapshot);
            else if (m_FailurAction != null)
                m_FailurAction();
        }

        /// <summary>
        /// A task counts as successful only if it completed without faulting and without being
        /// canceled; a faulted or canceled task counts as an error.
        /// </summary>
        protected bool IsError(Task _task)
        {
            bool bCompleted = _task.IsCompleted;
            bool bFaulted = _task.IsFaulted;
            bool bCanceled = _task.IsCanceled;

            //Success!!
            if (bCompleted == true && bFaulted == false && bCanceled == false)
                return false;

            //Error!! netwok error or db error
            return true;
        }
        #endregion

        #region Connected TimeOut 
        public void SetTimeOutCallback(Action _callback)
		{
			m_TimeOutCallback = _callback;
		}
		/// <summary>
		/// Calls the timeout callback if one is set. DisposeObject clears the callback, so this has
		/// to run before it.
		/// </summary>
		public void ExecuteTimeOut()
		{
			if (m_TimeOutCallback == null)
				return;

			m_TimeOutCallback();
		}
        #endregion
    }
}
