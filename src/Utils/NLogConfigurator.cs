using System.Diagnostics;
using System.Runtime.CompilerServices;
using NLog;

namespace SolvaRia.Utils.Utils;

public static class NLogConfigurator
{
    /// <summary>
    /// The NLog logger named after the class whose code calls this method.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Logger GetLogger4CurrentClass() =>
        LogManager.GetLogger(new StackFrame(1, false).GetMethod().DeclaringType.FullName);
}
