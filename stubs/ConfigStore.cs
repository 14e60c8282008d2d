// Stand-in for the shared configuration store: builds the timeouts with their defaults.
namespace Lleap.Common.Configs.SharedConfigurations
{
    public interface ITimeouts
    {
        int WebRequestTimeoutMs { get; }
    }
}

namespace Lleap.Common.Configs
{
    using Lleap.Common.Configs.SharedConfigurations;

    public class ConfigStore
    {
        private class Timeouts : ITimeouts
        {
            public int WebRequestTimeoutMs { get; } = 10000;
        }

        public T Build<T>() => (T)(object)new Timeouts();
    }
}
