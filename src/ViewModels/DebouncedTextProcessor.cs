namespace BraillePrinterApp.ViewModels
{
    /// <summary>
    /// Runs an action once the calls stop: each call waits the delay, and a newer call made during
    /// the wait drops the older action.
    /// </summary>
    public class DebouncedTextProcessor
    {
        private readonly int _delayMilliseconds;
        private CancellationTokenSource? _pending;

        public DebouncedTextProcessor(int delayMilliseconds)
        {
            _delayMilliseconds = delayMilliseconds;
        }

        public async Task ProcessAsync(Func<Task> action)
        {
            var cts = new CancellationTokenSource();
            Interlocked.Exchange(ref _pending, cts)?.Cancel();
            try
            {
                await Task.Delay(_delayMilliseconds, cts.Token);
            }
            catch (TaskCanceledException)
            {
                return;
            }
            await action();
        }
    }
}
