/*
 * Signature for progress subscribers, receiving the sender and the progress details.
 */
using System.Runtime.InteropServices;

namespace ElbeRex.TemplateEngine
{
    [ComVisible(true)]
    public delegate void ProgressChangedEventHandler(
        object sender,
        ProgressChangedEventArgs e);
}
