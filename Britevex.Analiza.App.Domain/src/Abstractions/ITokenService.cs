namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface ITokenService
    {
        Task RefreshTokenAsync();

        /// <summary>
        /// Queues the token refresh as a background operation.
        /// </summary>
        void EnqueueRefreshOperation();
    }
}
