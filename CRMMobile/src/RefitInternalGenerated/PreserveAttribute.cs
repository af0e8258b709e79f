#pragma warning disable
namespace CRMMobile.RefitInternalGenerated
{
    using System;
    using System.Net.Http;
    using Refit;

#pragma warning disable
    /// <inheritdoc />
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage(
       global::System.AttributeTargets.Class
       | global::System.AttributeTargets.Constructor
       | global::System.AttributeTargets.Delegate
       | global::System.AttributeTargets.Enum
       | global::System.AttributeTargets.Event
       | global::System.AttributeTargets.Field
       | global::System.AttributeTargets.Interface
       | global::System.AttributeTargets.Method
       | global::System.AttributeTargets.Property
       | global::System.AttributeTargets.Struct
     )]
    internal sealed class PreserveAttribute : global::System.Attribute
    {
        /// <inheritdoc />
        public bool AllMembers;

        /// <inheritdoc />
        public bool Conditional;
    }
}
#pragma warning restore
