using Autodesk.Revit.UI;

namespace CadFilesExplorer.Models
{
    /// <summary>
    ///     Abstract class for IExternalEvent implementation
    /// </summary>
    public abstract class QueuedExternalHandler<A> : IExternalEventHandler
    {
        /// <summary>
        ///     Locking object.
        /// </summary>
        private readonly object locker;

        /// <summary>
        ///     External handler for controlling Revit API
        /// </summary>
        private readonly ExternalEvent m_ExternalEvent;

        /// <summary>
        ///     Container for holding the request and taking care of thread
        ///     synchronization.
        /// </summary>
        private A m_request;

        /// <summary>
        ///     Constructor.
        /// </summary>
        public QueuedExternalHandler()
        {
            // The external event is bound to this handler once, so every later raise runs this
            // instance's Execute.
            m_ExternalEvent = ExternalEvent.Create(this);
            locker = new object();
        }

        /// <summary>
        ///     Interface method to implement for the code that is executed
        ///     when raising the external event.
        /// </summary>
        /// <param name="app">UI Application of Revit</param>
        /// <param name="request">Request to process in execute method.</param>
        public abstract void Run(UIApplication app, A request);

        /// <summary>
        ///     Interface method from <link>IExternalEventHandler</link>.
        /// </summary>
        /// <param name="app">UI Application of Revit</param>
        public void Execute(UIApplication app)
        {
            A request;
            /*
            * group lock operations to protect storage from
            * simultaneous read and write.
            */
            lock (locker)
            {
                // The request is copied and cleared under the lock so a post arriving during Run
                // is kept for the next raise, not lost or run twice.
                request = m_request;
                m_request = default;
            }

            // Run is called outside the lock so a long Revit operation never blocks a posting
            // thread; after a raise with no new post the request is the type default.
            Run(app, request);
        }

        /// <summary>
        ///     Interface method from <link>IExternalEventHandler</link>.
        /// </summary>
        /// <returns>The name of event handler</returns>
        public string GetName()
        {
            return GetType().Name;
        }

        /// <summary>
        ///     Method to invoke the external event.
        /// </summary>
        /// <param name="request">Request to process when external event occurs.</param>
        public void Post(A request)
        {
            lock (locker)
            {
                // Only one request is held; a second post before Revit runs Execute overwrites the
                // first.
                m_request = request;
            }

            // Raising outside the lock keeps the posting thread from waiting on Revit while
            // holding the lock.
            m_ExternalEvent.Raise();
        }
    }
}
