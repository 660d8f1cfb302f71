namespace Microsoft.Office.Core
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// Stub of the Office automation security enum, holding only the members this library needs.
    /// </summary>
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoAutomationSecurity"), CompilerGenerated]
    public enum MsoAutomationSecurity
    {
        msoAutomationSecurityLow = 1,
        msoAutomationSecurityByUI = 2,
        /// <summary>
        /// The value that stops macros from running in documents opened through automation.
        /// </summary>
        msoAutomationSecurityForceDisable = 3
    }

}
