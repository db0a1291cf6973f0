using System;
using System.ServiceModel.Configuration;

namespace LordaLia.WCFErrorHandlers
{
    /// <summary>
    /// Behavior extension to enable in config.
    /// </summary>
    /// <seealso cref="System.ServiceModel.Configuration.BehaviorExtensionElement" />
    class JsonErrorHandlerBehaviorExtension : BehaviorExtensionElement
    {
        /// <summary>
        /// Gets the type of the behavior.
        /// </summary>
        /// <value>
        /// The type of the behavior.
        /// </value>
        public override Type BehaviorType
        {
            // Must match the type CreateBehavior returns, since configuration resolves the
            // behavior through it.
            get { return typeof(JsonErrorHandlerEndpointBehavior); }
        }

        /// <summary>
        /// Creates the behavior.
        /// </summary>
        /// <returns></returns>
        protected override object CreateBehavior()
        {
            return new JsonErrorHandlerEndpointBehavior();
        }
    }
}
