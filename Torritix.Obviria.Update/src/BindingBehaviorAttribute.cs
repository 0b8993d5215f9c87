namespace Torritix.Obviria.ServiceShell.ServiceModel
{
    using System;
    using System.ServiceModel;

    /// <summary>Names the transfer mode that the service host applies to the binding of the contract's endpoint.</summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class BindingBehaviorAttribute : Attribute
    {
        /// <summary>Constructor.</summary>
        public BindingBehaviorAttribute(TransferMode transferMode)
        {
            this.TransferMode = transferMode;
        }

        /// <summary>Gets the transfer mode of the endpoint's binding.</summary>
        public TransferMode TransferMode { get; }
    }
}
