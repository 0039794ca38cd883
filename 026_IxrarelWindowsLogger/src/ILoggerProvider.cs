/*
 * Contract for getting loggers by type, by name or by generic type argument.
 */
using System;

namespace Ixrarel.Windows.Logger
{
    public interface ILoggerProvider
    {
        ILogger Get(Type type);
        ILogger Get(string type);
        ILogger Get<T>();
        void Configure();
    }
}
