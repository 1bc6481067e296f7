/*
 * Creates threads through one static factory and keeps those marked for waiting in a shared list,
 * so that waitForThreads can block until they finish. The thread is returned unstarted, and the
 * caller must start it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DaldeRio.engineCore.utils
{
    public class ThreadManager
    {
        private static List<ManagedThread> threads = new List<ManagedThread>();

        public static Thread newThread(ThreadStart start, bool waitForThread = true)
        {
            ManagedThread managedThread = new ManagedThread(start, waitForThread);

            if(waitForThread)
            {
                threads.Add(managedThread);
            }

            return managedThread.thread;
        }

        public static void waitForThreads()
        {
            int i = threads.Count;
            // Joins from the newest to the oldest. A thread that was never started or has already
            // finished is skipped, because IsAlive is false for it; a finished one is dropped.
            while((--i) >= 0)
            {
                if(threads[i].thread != null && threads[i].thread.IsAlive)
                {
                    threads[i].thread.Join();
                }
                if(threads[i].thread != null && (threads[i].thread.ThreadState & ThreadState.Stopped) != 0)
                {
                    threads.RemoveAt(i);
                }
            }
        }
    }
    public class ManagedThread
    {
        public Thread thread;
        public bool waitForThread = true;

        public ManagedThread(ThreadStart start, bool wait)
        {
            thread = new Thread(start);
            waitForThread = wait;
        }

    }
}
