/*
 * Wraps a release callback as an IDisposable so that a using block frees the sync lock; the
 * disposed flag makes repeated Dispose calls run the callback only once.
 */
using System;

namespace Britevex.Analiza.App.Application.Synchronization
{
    public class SyncLockDisposable : IDisposable
    {
        private readonly Action _onDispose;
        private bool _disposed = false;

        public SyncLockDisposable(Action onDispose)
        {
            _onDispose = onDispose ?? throw new ArgumentNullException(nameof(onDispose));
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _onDispose?.Invoke();
                _disposed = true;
            }
        }
    }
}
