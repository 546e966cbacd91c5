// Stand-in for Fabric's Crashlytics crash reporter: Log keeps the latest breadcrumbs in memory, nothing is sent.
using System.Collections.Generic;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        const int MaxBreadcrumbs = 64;
        static readonly Queue<string> s_Breadcrumbs = new Queue<string>();

        public static void Log(string message)
        {
            if (s_Breadcrumbs.Count == MaxBreadcrumbs)
                s_Breadcrumbs.Dequeue();
            s_Breadcrumbs.Enqueue(message);
        }
    }
}
