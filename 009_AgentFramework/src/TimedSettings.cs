using System;

namespace AgentFramework
{
    /// <summary>
    /// Settings with the time they were last changed
    /// </summary>
    public class TimedSettings<T>
    {
        public T settings;
        public DateTime timestamp;
    }
}
