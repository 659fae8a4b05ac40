/*
 * Holds one static, settable SynchronizationContext for the whole process; it starts null.
 */
using System.Threading;

namespace Dratavo.Common
{
    public static class AppHelper
    {
        public static SynchronizationContext UIContext { get; set; }
    }
}
