// Office interop enum kept from the first commit; compiled in the Word stand-in, stubs/OfficeWord.
namespace Microsoft.Office.Core
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// Stub of the Office automation security enum, holding only the members this library needs.
    /// </summary>
    [CompilerGenerated]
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
