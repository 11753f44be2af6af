/*
 * Collects the log entries of every category into one in-memory list, so tests can check each
 * entry's level and formatted message.
 */
using Microsoft.Extensions.Logging;

namespace GallaTor.Tests;

/// <summary>
/// Conserve chaque entrée de journal écrite au travers du conteneur de services.
/// </summary>
public sealed class RecordingLogger : ILoggerProvider, ILogger
{
    public List<(LogLevel Level, string Message)> Entries { get; } = [];

    /// <summary>
    /// Every category gets this same instance, so all entries land in the one list.
    /// </summary>
    public ILogger CreateLogger(string categoryName) => this;

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        // The lock keeps writes coming from several threads at once from corrupting the list.
        lock (Entries)
        {
            Entries.Add((logLevel, formatter(state, exception)));
        }
    }

    public void Dispose() { }
}
