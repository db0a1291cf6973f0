using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Threading;

namespace LordaLia.WCFErrorHandlers
{
    /// <summary>
    /// Sets up custome current culture.
    /// </summary>
    /// <seealso cref="System.ServiceModel.Dispatcher.ICallContextInitializer" />
    public class CultureInitializer: ICallContextInitializer
    {
        /// <summary>
        /// State object with custom culture infos.
        /// </summary>
        public class State
        {
            /// <summary>
            /// Gets or sets the culture.
            /// </summary>
            /// <value>
            /// The culture.
            /// </value>
            public CultureInfo Culture { get; set; }
            /// <summary>
            /// Gets or sets the ui culture.
            /// </summary>
            /// <value>
            /// The ui culture.
            /// </value>
            public CultureInfo UiCulture { get; set; }
        }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>
        /// The target.
        /// </value>
        public State Target { get; set; }
        /// <summary>
        /// Afters the invoke.
        /// </summary>
        /// <param name="correlationState">State of the correlation.</param>
        public void AfterInvoke(object correlationState)
        {
            SetupCurrentThread(correlationState as State);
        }

        private static void SetupCurrentThread(State state)
        {
            // A null state or a null culture leaves the thread unchanged, so an unset Target means
            // no override.
            if (state == null) return;
            if (state.Culture != null)
            {
                Thread.CurrentThread.CurrentCulture = state.Culture;
            }
            if (state.UiCulture != null)
            {
                Thread.CurrentThread.CurrentUICulture = state.UiCulture;
            }
        }

        /// <summary>
        /// Befores the invoke.
        /// </summary>
        /// <param name="instanceContext">The instance context.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
        {
            // Capture the thread's current cultures first. WCF hands this object back as
            // correlationState to AfterInvoke, which restores them so the thread does not keep the
            // service culture after the call.
            var state = new State();
            state.Culture = Thread.CurrentThread.CurrentCulture;
            state.UiCulture = Thread.CurrentThread.CurrentUICulture;
            // Applied only after the capture; reversing the order would save Target instead of the
            // original cultures.
            SetupCurrentThread(Target);
            return state;
        }
    }
}
