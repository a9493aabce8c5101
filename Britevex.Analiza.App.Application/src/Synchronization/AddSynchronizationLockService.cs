/*
 * Serializes synchronization runs process-wide through one static semaphore of capacity one:
 * callers await the lock, receive a disposable that releases it, and can poll whether it is held.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Application.Synchronization
{
    public static class AddSynchronizationLockService
    {
        private static readonly SemaphoreSlim _syncLock = new SemaphoreSlim(1, 1);

        public static async Task<IDisposable> AcquireSyncLockAsync()
        {
            await _syncLock.WaitAsync();
            return new SyncLockDisposable(() => _syncLock.Release());
        }

        public static bool IsSyncInProgress() => _syncLock.CurrentCount == 0;
    }
}
