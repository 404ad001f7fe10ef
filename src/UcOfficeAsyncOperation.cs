/*
 * Completion handle returned to Office over COM that holds the caller's state object. Its
 * completion and success flags can be set only inside this assembly, and its status and diagnostic
 * codes are constants.
 */
using Microsoft.Office.Uc;
using System.Runtime.InteropServices;

namespace SolvaRia.IMProvider;

[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
public class UcOfficeAsyncOperation : AsynchronousOperation
{
    public bool IsCompleted { get; internal set; }
    public bool IsSucceeded { get; internal set; }
    public object AsyncState { get; }
    public int StatusCode => 200;
    public bool IsCancelable => true;
    public int DiagnosticCode => 0;

    internal UcOfficeAsyncOperation(object state)
    {
        AsyncState = state;
    }
    public void CancelOperation()
    {
    }
}
