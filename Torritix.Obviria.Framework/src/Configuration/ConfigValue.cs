namespace Torritix.Obviria.Configuration
{
    /// <summary>A value read from or written to the settings; converts to and from its value type.</summary>
    public struct ConfigValue<T>
    {
        public ConfigValue(T value)
        {
            this.Value = value;
        }

        public T Value { get; }

        public static implicit operator T(ConfigValue<T> configValue) => configValue.Value;

        public static implicit operator ConfigValue<T>(T value) => new ConfigValue<T>(value);

        public override string ToString() => this.Value?.ToString();
    }
}
