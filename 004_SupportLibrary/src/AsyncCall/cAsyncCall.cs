using System;
using System.Threading;
using System.Windows.Forms;
using SupportLibrary.Delegates;

namespace SupportLibrary.AsyncCall
{
    /// <summary>
    /// Class implements asynchronous call of method.
    /// A typical pattern uses the method BeginInvoke to start the asynchronous call. BeginInvoke requires the data parameters 
    /// required to execute the asynchronous call, plus two additional optional parameters. 
    /// The first parameter is an AsyncCallback delegate that references a method to be called when the asynchronous call completes. 
    /// The second parameter is a user-defined object that passes information into the callback method. 
    /// BeginInvoke returns immediately and does not wait for the asynchronous call to complete. 
    /// BeginInvoke returns an IAsyncResult, which can be used to monitor the progress of the asynchronous call.
    /// 
    /// Sample code:
    /// 
    /// using System;
    /// using System.Runtime.Remoting.Messaging;
    /// using System.Threading;
    /// 
    /// // The asynchronous method puts the thread id here.
    /// private static int threadId;
    /// 
    /// // An instance of this delegate is passed to BeginInvoke.
    /// private static AsyncCallback cb;
    /// 
    /// // This delegate defines the call signature for the asynchronous method. 
    /// delegate void AsyncMethodCaller(int callDuration, out int threadId);
    /// 
    /// class AsyncExecution
    /// {
    ///     public void DelegateCallBackVersion()
    ///     {
    ///         // Create an instance of the test class.
    ///         AsyncDemo ad = new AsyncDemo();
    /// 
    ///         // Create the delegate.
    ///         AsyncMethodCaller caller = new AsyncMethodCaller(ad.TestMethod);
    /// 
    ///         // Initialize the AsyncCallback delegate with the method to call
    ///         // when the asynchronous method call is complete.
    ///         cb = new AsyncCallback(MyAsyncCallback);
    /// 
    ///         // Call the asynchronous method using the AsyncCallback version of BeginInvoke. 
    ///         IAsyncResult result = caller.BeginInvoke(5000, out threadId, cb, null);
    /// 
    ///         // The calling thread is free to do any other work...
    /// 
    ///         // Wait for the WaitHandle to become signaled.
    ///         result.AsyncWaitHandle.WaitOne();
    /// 
    ///         // Call EndInvoke to retrieve the results.
    ///         caller.EndInvoke(out threadId, result);
    ///     }
    /// 
    ///     static void MyAsyncCallback(IAsyncResult ar)
    ///     {
    ///         // Retrieve the delegate.
    ///         AsyncResult result = (AsyncResult) ar;
    ///         AsyncMethodCaller caller = (AsyncMethodCaller) result.AsyncDelegate;
    ///         // Call EndInvoke to retrieve the results.
    ///         caller.EndInvoke(out threadId, ar);
    ///     }
    /// 
    /// }
    /// 
    /// public class AsyncDemo
    /// {
    ///     public void TestMethod(int callDuration, out int threadId)
    ///     {
    ///         Console.WriteLine("Test method begins.");
    ///         Thread.Sleep(callDuration);
    ///         threadId = AppDomain.GetCurrentThreadId();
    ///     }
    /// }
    /// 
    /// 
    /// </summary>
    public class cAsyncCall
    {
        /// <summary>
        /// Only one of the four delegate fields is set per instance; index records which one, and
        /// StartInvoke and EndInvoke switch on it to pick the matching delegate.
        /// </summary>
        private cAsyncCall(dVoidMethod method)
        {
            // Set default result.
            m_result = null;

            // Save method.
            m_void_method = method;
            index = 0;
            // Start invoke.
            StartInvoke();
        }

        /// <summary>
        /// Selector 1: a void method taking one object argument, passed to the delegate as m_arg.
        /// </summary>
        private cAsyncCall(dVoidMethodObject method, object arg)
        {
            // Set default result.
            m_result = null;

            // Save method.
            m_void_method_object = method;
            m_arg = arg;
            index = 1;
            // Start invoke.
            StartInvoke();
        }

        /// <summary>
        /// Selector 2: the only form whose method returns a value, so it is the only case in which
        /// EndInvoke yields a non-null result.
        /// </summary>
        private cAsyncCall(dObjectMethodObject method, object arg)
        {
            // Set default result.
            m_result = null;

            // Save method.
            m_object_method_object = method;
            m_arg = arg;
            index = 2;
            // Start invoke.
            StartInvoke();
        }

        /// <summary>
        /// Selector 3: the whole array is handed to the delegate as a single argument, not spread
        /// over several parameters.
        /// </summary>
        private cAsyncCall(dVoidMethodObjectArray method, object[] arg)
        {
            // Set default result.
            m_result = null;

            // Save method.
            m_void_method_object_array = method;
            m_arg_array = arg;
            index = 3;
            // Start invoke.
            StartInvoke();
        }

        /// <summary>
        /// Runs from each constructor, so the work is already queued on a thread pool thread when
        /// the static BeginInvoke returns.
        /// </summary>
        private void StartInvoke()
        {
            // Stays null when the method is null; WaitOne then returns false and EndInvoke returns
            // null without blocking.
            m_ar = null;
            switch (index)
            {
                case 0:
                    if (m_void_method != null)
                    {
                        m_ar = m_void_method.BeginInvoke(null, null);
                    }
                    break;
                case 1:
                    if (m_void_method_object != null)
                    {
                        m_ar = m_void_method_object.BeginInvoke(m_arg, null, null);
                    }
                    break;
                case 2:
                    if (m_object_method_object != null)
                    {
                        m_ar = m_object_method_object.BeginInvoke(m_arg, null, null);
                    }
                    break;
                case 3:
                    if (m_void_method_object_array != null)
                    {
                        m_ar = m_void_method_object_array.BeginInvoke(m_arg_array, null, null);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Factory methods stand in for the private constructors; keep the returned object, because
        /// EndInvoke needs it to collect the result.
        /// </summary>
        public static cAsyncCall BeginInvoke(dVoidMethod method)
        {
            return new cAsyncCall(method);
        }

        public static cAsyncCall BeginInvoke(dVoidMethodObject method, object arg)
        {
            return new cAsyncCall(method, arg);
        }

        public static cAsyncCall BeginInvoke(dObjectMethodObject method, object arg)
        {
            return new cAsyncCall(method, arg);
        }

        public static cAsyncCall BeginInvoke(dVoidMethodObjectArray method, params object[] arg_array)
        {
            return new cAsyncCall(method, arg_array);
        }

        /// <summary>
        /// Blocks until the method finishes and rethrows any exception it raised. Call it at most
        /// once per call, since a delegate's EndInvoke may not be called twice on the same
        /// IAsyncResult.
        /// </summary>
        public static object EndInvoke(cAsyncCall async)
        {
            // A null handle, or a call that never started because the method was null, returns
            // null instead of throwing.
            if ((async != null) && (async.m_ar != null))
            {
                async.m_result = null;
                switch (async.index)
                {
                    case 0:
                        async.m_void_method.EndInvoke(async.m_ar);
                        break;
                    case 1:
                        async.m_void_method_object.EndInvoke(async.m_ar);
                        break;
                    case 2:
                        // A null result here cannot be told apart from the void forms or from a
                        // call that never started.
                        async.m_result = async.m_object_method_object.EndInvoke(async.m_ar);
                        break;
                    case 3:
                        async.m_void_method_object_array.EndInvoke(async.m_ar);
                        break;
                }
                return async.m_result;
            }
            return null;
        }

        /// <summary>
        /// Waits without collecting the result or any exception; EndInvoke must still be called
        /// afterwards.
        /// </summary>
        public bool WaitOne()
        {
            if (m_ar != null)
            {
                m_ar.AsyncWaitHandle.WaitOne();
                return m_ar.IsCompleted;
            }
            return false;
        }

        /// <summary>
        /// Returns false when the timeout runs out before the method completes, and also when no
        /// call was started.
        /// </summary>
        public bool WaitOne(int milliseconds)
        {
            if (m_ar != null)
            {
                m_ar.AsyncWaitHandle.WaitOne(milliseconds, false);
                return m_ar.IsCompleted;
            }
            return false;
        }

        // Variables.
        private dVoidMethod m_void_method;
        private dVoidMethodObject m_void_method_object;
        private dObjectMethodObject m_object_method_object;
        private dVoidMethodObjectArray m_void_method_object_array;
        private object m_arg;
        private object[] m_arg_array;
        private object m_result;
        private int index;
        private IAsyncResult m_ar;
    }
}
