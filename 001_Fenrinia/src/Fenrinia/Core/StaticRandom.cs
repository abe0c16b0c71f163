/*
 * Gives each thread its own Random. Each one is created on the thread's first read of Instance and
 * seeded from a shared counter that the static constructor starts at Environment.TickCount.
 * Interlocked.Increment gives each new thread a distinct seed.
 */
using System;
using System.Threading;

namespace Fenrinia.Core
{
    public static class StaticRandom
    {
        static int seed;

        static ThreadLocal<Random> threadLocal = new ThreadLocal<Random>
            (() => new Random(Interlocked.Increment(ref seed)));

        static StaticRandom()
        {
            seed = Environment.TickCount;
        }

        public static Random Instance { get { return threadLocal.Value; } }
    }
}
